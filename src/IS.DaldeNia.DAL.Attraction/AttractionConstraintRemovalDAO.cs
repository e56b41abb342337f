/*
 * Reads attraction constraint removals through AbstractDAO over the shared unit of work. Its one
 * override makes queries through DbSetView eager-load each removal's Inspectorate.
 */
using System.Linq;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using System.Data.Entity;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionConstraintRemovalDAO : AbstractDAO<AttractionConstraintRemoval>
    {
        public AttractionConstraintRemovalDAO(UnitOfWorkBase context)
            : base(context)
        { }

        protected override IQueryable<AttractionConstraintRemoval> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.Inspectorate);
            }
        }
    }
}
