namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Заключение экспертизы.
    /// </summary>
    public partial class ExaminationOpinion
    {
        /// <summary>
        /// Numeric identifier of this examination opinion record.
        /// </summary>
        public long Id { get; set; }
    }
}
