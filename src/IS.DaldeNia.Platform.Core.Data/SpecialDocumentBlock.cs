namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Блок (серия) специальных документов.
    /// </summary>
    public partial class SpecialDocumentBlock
    {
        public long Id { get; set; }
        public string Serie { get; set; }
    }
}
