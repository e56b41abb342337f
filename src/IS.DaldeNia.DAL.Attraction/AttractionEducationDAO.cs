/*
 * Reads a staff member's education records, with the qualification, institution, staff member and
 * the staff member's inspectorate loaded in the same query.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Core.Data;
    using Platform.DAL.Common;

    /// <summary>
    /// Образование по специальности.
    /// </summary>
    public class AttractionEducationDAO : AbstractDAO<AttractionEducation>
    {
        public AttractionEducationDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        protected override IQueryable<AttractionEducation> DbSetView
        {
            get
            {
                return
                    this.DbSet.Include(x => x.Qualification)
                        .Include(x => x.Institution)
                        .Include(x => x.AttractionPersonal)
                        .Include(x => x.AttractionPersonal.Inspectorate);
            }
        }

        /// <summary>
        /// id is the AttractionPersonal id, not an education id. An unknown id gives an empty list.
        /// </summary>
        public List<AttractionEducation> GetAttractionEducationsByAttractionPersonId(long id)
        {
            return this.DbSetView.Where(x => x.AttractionPersonal.Id == id).ToList();
        }
    }
}
