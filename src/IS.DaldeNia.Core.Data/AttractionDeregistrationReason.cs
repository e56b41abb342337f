namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Причина снятия с учёта.
    /// </summary>
    public partial class AttractionDeregistrationReason
    {
        /// <summary>
        /// Identifier of this reason. Name carries its text and may be null.
        /// </summary>
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
