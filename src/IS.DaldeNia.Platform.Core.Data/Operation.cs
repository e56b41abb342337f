/*
 * Base entity of every operation kind, with date, type, inspector, person and three child
 * collections. UnitOfWork maps classes derived directly from it to OperationSet_<Name> tables.
 * Deleting an operation deletes its special documents, paid actions and submitted documents along
 * with it.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Операция (базовая сущность всех видов операций).
    /// </summary>
    public partial class Operation
    {
        /// <summary>
        /// The collections start empty, so children can be added to a new operation without null
        /// checks.
        /// </summary>
        public Operation()
        {
            this.OperationSpecialDocument = new HashSet<OperationSpecialDocument>();
            this.PaidAction = new HashSet<PaidAction>();
            this.SubmittedDocument = new HashSet<SubmittedDocument>();
        }

        public long Id { get; set; }
        /// <summary>
        /// GetActiveOperation takes the latest OperationDate; equal dates are decided by the higher
        /// Id.
        /// </summary>
        public Nullable<System.DateTime> OperationDate { get; set; }
        public Nullable<long> OperationType_Id { get; set; }
        /// <summary>
        /// Person_Id is the key of Person; SaveWithDelegate fills it from the person found by
        /// Number.
        /// </summary>
        public Nullable<long> Person_Id { get; set; }
        public string EPGUStatement_Id { get; set; }

        public virtual OperationType OperationType { get; set; }
        /// <summary>
        /// Inspector has no scalar key property here, so its column is hidden.
        /// </summary>
        public virtual Inspector Inspector { get; set; }
        public virtual Person Person { get; set; }
        public virtual ICollection<OperationSpecialDocument> OperationSpecialDocument { get; set; }
        public virtual ICollection<PaidAction> PaidAction { get; set; }
        public virtual ICollection<SubmittedDocument> SubmittedDocument { get; set; }
    }
}
