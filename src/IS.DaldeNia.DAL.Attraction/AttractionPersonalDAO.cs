/*
 * Reads staff members by person id, with their person, inspectorate and education records loaded.
 * Also reads one staff member's education records straight from the shared unit of work.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Core.Data;
    using Platform.Common;
    using Platform.Core.Data;
    using Platform.DAL.Common;

    /// <summary>
    /// Сотрудник.
    /// </summary>
    public class AttractionPersonalDAO : AbstractDAO<AttractionPersonal>
    {
        public AttractionPersonalDAO(UnitOfWorkBase context)
            : base(context)
        {
            // Sets the unit of work again to the same context that was passed to the base
            // constructor.
            _unitOfWork = context;
        }

        protected override IQueryable<AttractionPersonal> DbSetView
        {
            get
            {
                return
                    this.DbSet.Include(x => x.Person)
                        .Include(x => x.Inspectorate)
                        .Include(x => x.AttractionEducation);
            }
        }

        /// <summary>
        /// Returns every staff record for the person, or an empty list when there is none.
        /// </summary>
        public List<AttractionPersonal> GetAttractionPersonalByPersonId(long personId)
        {
            return this.DbSetView.Where(x => x.Person.Id == personId).ToList();
        }

        public List<AttractionEducation> GetAttractionEducationsByAttractionPersonId(long id)
        {
            // Queries AttractionEducation without any Include. Unlike AttractionEducationDAO's
            // method of the same name, it does not load the qualification, institution and staff
            // member with the results.
            return _unitOfWork.DbSet<AttractionEducation>().Where(x => x.AttractionPersonal.Id == id).ToList();
        }
    }
}
