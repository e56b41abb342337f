namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Тип документа марки.
    /// </summary>
    public partial class AttractionDocumentType
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
