namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Документ, представленный заявителем по операции.
    /// </summary>
    public partial class SubmittedDocument
    {
        public long Id { get; set; }
    }
}
