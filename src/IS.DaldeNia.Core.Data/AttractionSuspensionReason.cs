namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Причина приостановления.
    /// </summary>
    public partial class AttractionSuspensionReason
    {
        /// <summary>
        /// Numeric identifier of this suspension reason record.
        /// </summary>
        public long Id { get; set; }
    }
}
