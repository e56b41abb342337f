/*
 * Reads attraction constraints through AbstractDAO over an Entity Framework unit of work.
 * DbSetView eager-loads the attraction, constraint type, inspectorate and removals for queries
 * that go through it. Get filters by attraction id and stamps each result with
 * Current.Inspectorate_Id. GetCurrentRemoval then picks a removal from an already loaded
 * constraint, preferring the one for that same inspectorate.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data;
using System.Data.Entity;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionConstraintDAO : AbstractDAO<AttractionConstraint>
    {
        public AttractionConstraintDAO(UnitOfWorkBase context)
            : base(context)
        { }

        protected override IQueryable<AttractionConstraint> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.Attraction)
                            .Include(x => x.CarConstraintType)
                            .Include(x => x.Inspectorate)
                            .Include(x => x.AttractionConstraintRemoval);
            }
        }

        public List<AttractionConstraint> Get(long attraction_Id)
        {
            // Queries DbSet directly rather than DbSetView, so only CarConstraintType and the
            // removals are eager-loaded here, not Attraction or Inspectorate.
            List<AttractionConstraint> result = DbSet.Where(x => x.Attraction.Id == attraction_Id).Include(x => x.CarConstraintType).Include(x => x.AttractionConstraintRemoval).ToList();
            foreach (AttractionConstraint item in result)
            {
                // An empty result leaves nothing to stamp.
                item.CurrentInspectorate_Id = Current.Inspectorate_Id;
            }
            return result;
        }

        public static AttractionConstraintRemoval GetCurrentRemoval(AttractionConstraint item)
        {
            AttractionConstraintRemoval attractionConstraintRemoval = item.AttractionConstraintRemoval.Where(x => x.Inspectorate_Id == Current.Inspectorate_Id).FirstOrDefault();
            // If no removal matches, it falls back to the first removal from any inspectorate. It
            // returns null when the constraint has no removals.
            return attractionConstraintRemoval != null ? attractionConstraintRemoval : item.AttractionConstraintRemoval.FirstOrDefault();
        }
    }
}
