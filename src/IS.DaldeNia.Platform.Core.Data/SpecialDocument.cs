/*
 * Special document holding a series-number text, an optional number and the block it belongs to.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    using System;

    /// <summary>
    /// Специальный документ (бланк строгой отчётности).
    /// </summary>
    public partial class SpecialDocument
    {
        public long Id { get; set; }
        public string SerieNumber { get; set; }
        public Nullable<int> Number { get; set; }

        /// <summary>
        /// Loaded along with the document by OperationSpecialDocumentDAO.Load.
        /// </summary>
        public virtual SpecialDocumentBlock SpecialDocumentBlock { get; set; }
    }
}
