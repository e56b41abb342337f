namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Операция выдачи справки об аттракционе.
    /// </summary>
    public partial class AttractionIssueReferenceOperation : Operation
    {
        public virtual AttractionOperation AttractionOperation { get; set; }
    }
}
