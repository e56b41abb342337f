/*
 * Handles machine check operations carried out by an inspector of another inspectorate. Saving is
 * handed to OperationDAO inside a read-committed transaction. Reading loads the operation with its
 * reference data, then has the person, special document, paid action and submitted document DAOs
 * load their rows through the shared unit of work. Both delete paths call
 * DeleteGISGMPChargeReference before the base delete removes the row.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Data.Entity;
    using System.Linq;
    using System.Transactions;
    using Core.Data;
    using DAL.NSI;
    using DAL.Operation;
    using Platform.Core.Data;
    using Platform.DAL.Common;

    /// <summary>
    /// Объект модели. Операция проверки машин инспектроом
    /// другой РУС.
    /// </summary>
    public class AttractionCheckupOtherInspectorateDAO : AbstractOperationDAO<AttractionCheckupOtherInspectorate>
    {
        public AttractionCheckupOtherInspectorateDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Отдельное сохранение операции.
        /// </summary>
        /// <param name="operation"> The operation.</param>
        /// <param name="inspector_Id"> The inspector_ id.</param>
        /// <param name="workplaceCode"> Код рабочего места.</param>
        /// <param name="isEdit"> The is edit.</param>
        /// <param name="errorMessage"> The error message.</param>
        public void SaveAttractionCheckupOtherInspectorateOperation(AttractionCheckupOtherInspectorate operation, long inspector_Id, int workplaceCode, bool isEdit, out string errorMessage, long personNumber, long? paymentDocument_Id, long? charge_Id, long? oldCharge_Id)
        {
            // The scope joins or starts an ambient transaction at ReadCommitted. If Save throws,
            // Complete is never reached, and disposing the scope rolls the work back.
            using (TransactionScope ts = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = IsolationLevel.ReadCommitted }))
            {
                // All saving goes to OperationDAO on the same unit of work, with the arguments
                // passed through as given. errorMessage is whatever Save assigns to it.
                new OperationDAO(_unitOfWork).Save(operation, inspector_Id, isEdit, out errorMessage, personNumber, paymentDocument_Id, charge_Id, oldCharge_Id, true);

                ts.Complete();
            }
        }

        /// <summary>
        /// Получить по ключу.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="AttractionCheckupOtherInspectorate"/>.
        /// </returns>
        public override AttractionCheckupOtherInspectorate GetById(long id)
        {
            // The Include calls load each reference in the same query. Single throws when no
            // operation has this id, or when more than one does, so callers get an exception
            // rather than null.
            AttractionCheckupOtherInspectorate operation =
                DbSet
                .Include(x => x.AttractionMark)
                .Include(x => x.AttractionMarkOriginFactory)
                .Include(x => x.AttractionMarkOriginFactoryCertificate)
                .Include(x => x.AttractionInstallationPosition)
                .Include(x => x.Tenant)
                .Include(x => x.AttractionCheckupResult)
                .Include(x => x.AttractionSupplier)
                         .Include(x => x.Inspector)
                .Include(x => x.OperationType)
                         .Where(x => x.Id == id).Single();

            // Person_Id.Value throws when the operation has no person. The returned person is not
            // kept: the call is made for its effect on the shared unit of work, as are the three
            // Load calls below for the same operation id.
            new PersonDAO(_unitOfWork).GetById(operation.Person_Id.Value);

            new OperationSpecialDocumentDAO(_unitOfWork).Load(id);
            new PaidActionDAO(_unitOfWork).Load(id);
            new SubmittedDocumentDAO(_unitOfWork).Load(id);

            return operation;
        }

        /// <summary>
        /// Удаение операции и платежного документа.
        /// </summary>
        public void DeleteAttractionCheckupOtherInspectorateOperation(AttractionCheckupOtherInspectorate operation)
        {
            // This calls base.DeleteAndCommit directly rather than the override below, so the
            // charge reference is deleted only once before the row goes.
            DeleteGISGMPChargeReference(operation.Id);
            base.DeleteAndCommit(operation.Id);
        }

        /// <summary>
        /// Deleting by id also clears the charge reference before the operation row, the same as
        /// the method above.
        /// </summary>
        public override void DeleteAndCommit(long id)
        {
            DeleteGISGMPChargeReference(id);
            base.DeleteAndCommit(id);
        }
    }
}
