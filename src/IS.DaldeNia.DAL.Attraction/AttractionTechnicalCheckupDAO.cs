/*
 * Reads the technical checkups of one attraction, each loaded with its inspector through
 * DbSetView. Get filters on the attraction id and returns the full list.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Entity;
    using Platform.DAL.Common;
    using Core.Data;

    /// <summary>
    /// Объект доступа к данным AttractionTechnicalCheckup.
    /// </summary>
    public class AttractionTechnicalCheckupDAO : AbstractDAO<AttractionTechnicalCheckup>
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public AttractionTechnicalCheckupDAO(UnitOfWorkBase context)
            : base(context)
        { }
        protected override IQueryable<AttractionTechnicalCheckup> DbSetView
        {
            get
            {
                return
                    DbSet.Include(x => x.Inspector);
            }
        }
        /// <summary>
        /// Список объектов по ID аттракциона.
        /// </summary>
        /// <returns></returns>
        public List<AttractionTechnicalCheckup> Get(long attraction_Id)
        {
            // An attraction with no checkups gives an empty list, not null.
            return DbSetView.Where(x => x.Attraction_Id == attraction_Id).ToList();
        }

    }
}
