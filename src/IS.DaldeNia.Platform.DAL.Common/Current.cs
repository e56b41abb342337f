namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Текущий контекст работы: регион и инспекция пользователя.
    /// </summary>
    public static class Current
    {
        public static int RegionCode { get; set; }
        public static long? Inspectorate_Id { get; set; }
    }
}
