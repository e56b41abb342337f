/*
 * Loads one operation's special documents into the context, together with each document's
 * SpecialDocument and its block.
 */
namespace IS.DaldeNia.DAL.Operation
{
    using System.Data.Entity;
    using System.Linq;
    using IS.DaldeNia.Platform.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    public class OperationSpecialDocumentDAO : AbstractDAO<OperationSpecialDocument>
    {
        public OperationSpecialDocumentDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Загрузить в контекст спец. документы операции.
        /// </summary>
        public void Load(long operation_Id)
        {
            // The query starts from Operation because OperationSpecialDocument has no property
            // holding its operation's key. Load only fills the context; if the operation is
            // tracked, its collection shows the documents. An unknown id loads nothing.
            _unitOfWork.DbSet<Operation>()
                .Where(x => x.Id == operation_Id)
                .SelectMany(x => x.OperationSpecialDocument)
                .Include(x => x.SpecialDocument.SpecialDocumentBlock)
                .Load();
        }
    }
}
