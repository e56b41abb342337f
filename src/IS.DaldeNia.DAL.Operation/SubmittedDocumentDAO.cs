/*
 * Loads one operation's submitted documents into the context, ahead of working with that
 * operation's SubmittedDocument collection.
 */
namespace IS.DaldeNia.DAL.Operation
{
    using System.Data.Entity;
    using System.Linq;
    using IS.DaldeNia.Platform.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    public class SubmittedDocumentDAO : AbstractDAO<SubmittedDocument>
    {
        public SubmittedDocumentDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Загрузить в контекст представленные документы операции.
        /// </summary>
        public void Load(long operation_Id)
        {
            // SubmittedDocument carries no key to its operation, so the rows are selected through
            // Operation.SubmittedDocument. Rows already tracked are not replaced.
            _unitOfWork.DbSet<Operation>()
                .Where(x => x.Id == operation_Id)
                .SelectMany(x => x.SubmittedDocument)
                .Load();
        }
    }
}
