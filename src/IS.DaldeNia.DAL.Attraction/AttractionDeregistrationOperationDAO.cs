/*
 * Reads machine deregistration operations through one DbSetView that loads the machine, its mark
 * and mark group, and the deregistration reason. The lookups by EPGUStatement_Id and by id both
 * build on that view.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Data.Entity;
    using System.Linq;
    using Core.Data;
    using DAL.Operation;
    using Platform.Core.Data;
    using Platform.DAL.Common;

    /// <summary>
    /// Токен операции снятия с учета.
    /// </summary>
    public class AttractionDeregistrationOperationDAO : AbstractOperationDAO<AttractionDeregistrationOperation>
    {
        public AttractionDeregistrationOperationDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Both lookups use this view, so adding or removing an Include here changes what each of
        /// them loads.
        /// </summary>
        protected override IQueryable<AttractionDeregistrationOperation> DbSetView
        {
            get
            {
                return
                    DbSet.Include(x => x.Attraction)
                         .Include(x => x.Attraction.AttractionMark)
                         .Include(x => x.AttractionDeregistrationReason)
                         .Include(x => x.Attraction.AttractionMark.AttractionMarkGroup);
            }
        }

        public AttractionDeregistrationOperation GetByEPGUStatementId(string EPGUStatement_Id)
        {
            // SingleOrDefault gives null when no operation carries this statement id and throws
            // when more than one does.
            var attractionDeregistrationOperation = DbSetView.Where(x => x.EPGUStatement_Id == EPGUStatement_Id).SingleOrDefault();

            if (attractionDeregistrationOperation != null)
            {
                // Paid actions are loaded only when an operation was found, since otherwise there
                // is no id to load them for.
                new PaidActionDAO(_unitOfWork).Load(attractionDeregistrationOperation.Id);
            }

            return attractionDeregistrationOperation;
        }

        /// <summary>
        /// Adds Inspector on top of the view. Single throws if the id is missing.
        /// </summary>
        public override AttractionDeregistrationOperation GetById(long id)
        {
            return
                DbSetView
                         .Include(x => x.Inspector)
                         .Where(x => x.Id == id)
                         .Single();
        }
    }
}
