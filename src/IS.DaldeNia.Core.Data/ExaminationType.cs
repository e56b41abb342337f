namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Вид экспертизы.
    /// </summary>
    public partial class ExaminationType
    {
        /// <summary>
        /// Numeric identifier of this examination type record.
        /// </summary>
        public long Id { get; set; }
    }
}
