using System.Threading;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Текущий контекст работы: регион и инспекция пользователя; свой у каждого запроса (потока и его асинхронных продолжений).
    /// </summary>
    public static class Current
    {
        /// <summary>
        /// AsyncLocal: a value flows into async continuations started after it is set, but not back
        /// to the caller. It reads 0 or null until set.
        /// </summary>
        private static readonly AsyncLocal<int> regionCode = new AsyncLocal<int>();
        private static readonly AsyncLocal<long?> inspectorate_Id = new AsyncLocal<long?>();

        public static int RegionCode { get { return regionCode.Value; } set { regionCode.Value = value; } }
        public static long? Inspectorate_Id { get { return inspectorate_Id.Value; } set { inspectorate_Id.Value = value; } }
    }
}
