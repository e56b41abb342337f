/*
 * Special document issued under an operation; the link to the operation is a hidden Operation_Id
 * column, so this record holds no key to it.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    using System;

    /// <summary>
    /// Специальный документ, выданный по операции.
    /// </summary>
    public partial class OperationSpecialDocument
    {
        public long Id { get; set; }
        public Nullable<long> SpecialDocumentType_Id { get; set; }
        public bool HasSpecialDocument { get; set; }

        /// <summary>
        /// OperationSpecialDocumentDAO.Load brings this document in together with its block.
        /// </summary>
        public virtual SpecialDocument SpecialDocument { get; set; }
    }
}
