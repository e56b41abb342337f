/*
 * Data access for CheckupRegisteredAttractionOperation records on top of AbstractOperationDAO. It
 * fetches one operation with its type, checkup result, inspector and attraction operation, lists
 * the operations of one attraction, and deletes an operation after removing its charge reference.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Operation;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class CheckupRegisteredAttractionOperationDAO : AbstractOperationDAO<CheckupRegisteredAttractionOperation>
    {
        public CheckupRegisteredAttractionOperationDAO(UnitOfWorkBase context) : base(context) { }

        public override CheckupRegisteredAttractionOperation GetById(long id)
        {
            // Single throws when no operation has this id. After the fetch, Load(id) runs on the
            // special-document and paid-action DAOs, which share this unit of work.
            var operation =
                DbSet.Where(x => x.Id == id)
                     .Include(x => x.OperationType)
                     .Include(x => x.AttractionCheckupResult)
                     .Include(x => x.Inspector)
                     .Include(x => x.AttractionOperation)
                     .Single();
            new OperationSpecialDocumentDAO(_unitOfWork).Load(id);
            new PaidActionDAO(_unitOfWork).Load(id);
            return operation;
        }

        public List<CheckupRegisteredAttractionOperation> GetByAttractionId(long attraction_Id)
        {
            // Filters through AttractionOperation to the attraction and loads each operation's
            // special documents down to their blocks.
            return DbSet.Where(x => x.AttractionOperation.Attraction.Id == attraction_Id)
                        .Include(x => x.OperationSpecialDocument.Select(y => y.SpecialDocument.SpecialDocumentBlock))
                        .Include(x => x.AttractionCheckupResult)
                        .Include(x => x.Inspector)
                        .ToList();
        }

        public override void DeleteAndCommit(long id)
        {
            // The charge reference for this id is removed first. If that throws, the base delete
            // is never reached.
            DeleteGISGMPChargeReference(id);
            base.DeleteAndCommit(id);
        }
    }
}
