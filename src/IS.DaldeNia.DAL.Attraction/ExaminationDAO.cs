/*
 * Queries Examination records with their type, opinion and attraction operation eager-loaded
 * through DbSetView, and lists the examinations of one attraction operation.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class ExaminationDAO: AbstractDAO<Examination>
    {
        public ExaminationDAO(UnitOfWorkBase context) : base(context) { }

        protected override IQueryable<Examination> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.ExaminationType)
                            .Include(x => x.ExaminationOpinion)
                            .Include(x => x.AttractionOperation);
            }
        }
        
        public IList<Examination> GetExaminationsByAttractionOperationID(long id)
        {
            // Returns every examination whose attraction operation has this id, with the related
            // data from DbSetView already loaded.
            return DbSetView.Where(x => x.AttractionOperation.Id == id).ToList();
        }

    }
}
