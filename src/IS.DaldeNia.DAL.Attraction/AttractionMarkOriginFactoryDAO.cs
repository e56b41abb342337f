/*
 * Manages the links between marks and origin factories, keeping at most one link per pair and
 * tracking which link is a mark's default. Add is overridden to skip any pair that Exists already
 * finds. AddAttractionOriginFactoryToMark goes through Add after loading both ends from the same
 * unit of work. SetDefault only changes tracked entities, so the caller must save afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using System.Data.Entity;
namespace IS.DaldeNia.DAL.Attraction
{
    /// <summary>
    /// Класс доступа к данным для сущности "Марка-завод-изготовитель"
    /// </summary>
    public class AttractionMarkOriginFactoryDAO:AbstractDAO<AttractionMarkOriginFactory>
    {
        public AttractionMarkOriginFactoryDAO(UnitOfWorkBase context) : base(context)
        {
        }

        protected override IQueryable<AttractionMarkOriginFactory> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.AttractionOriginFactory).Include(x => x.AttractionMark);
            }
        }

        /// <summary>
        /// This queries DbSet rather than DbSetView, so the mark and factory of the result are not
        /// eagerly included. The result is null when no link matches.
        /// </summary>
        public AttractionMarkOriginFactory GetOnAttractionOriginFactoryAndAttractionMark(long attractionOriginFactoryId, long attractionMarkId)
        {
            return DbSet.Where(x => x.AttractionOriginFactory.Id == attractionOriginFactoryId &&
                                    x.AttractionMark.Id == attractionMarkId).FirstOrDefault();
        }

        public List<AttractionMarkOriginFactory> Get(AttractionMark attractionMark)
        {
            // A null mark returns an empty list without running a query.
            if (attractionMark == null)
            {
                return new List<AttractionMarkOriginFactory>();
            }

            return (DbSetView.Where(x => x.AttractionMark.Id == attractionMark.Id)).ToList();
        }

        public void SetDefault(AttractionMarkOriginFactory attractionMarkOriginFactory, AttractionMark attractionMark)
        {
            // SingleOrDefault throws if a mark already has more than one default link. The old
            // default is cleared before the new one is set, which leaves a single default.
            var defaultAttracrionMarkOriginFactory = DbSet.Where(x=>x.AttractionMark.Id == attractionMark.Id && x.IsDefault == true).SingleOrDefault();

            if (defaultAttracrionMarkOriginFactory != null)
            {
                defaultAttracrionMarkOriginFactory.IsDefault = false;
            }

            GetById(attractionMarkOriginFactory.Id).IsDefault = true;
        }

        public void AddAttractionOriginFactoryToMark(AttractionMark mark, AttractionMarkOriginFactory mof)
        {
            // Both helper DAOs share this unit of work, so the loaded mark and factory belong to
            // the same one as mof.
            var markDAO = new AttractionMarkDAO(_unitOfWork);
            var originFactoryDAO = new AttractionOriginFactoryDAO(_unitOfWork);

            mof.AttractionMark = markDAO.GetById(mark.Id);
            mof.AttractionOriginFactory = originFactoryDAO.GetById(mof.AttractionOriginFactory.Id);
            Add(mof);
            _unitOfWork.SaveChanges();
        }

        public bool Exists(AttractionMark m, AttractionOriginFactory of)
        {
            return DbSetView.Where(x => x.AttractionOriginFactory.Id == of.Id && x.AttractionMark.Id == m.Id).Count() > 0;
        }

        public override AttractionMarkOriginFactory Add(AttractionMarkOriginFactory entity)
        {
            // A duplicate pair returns null and nothing is added. AddAttractionOriginFactoryToMark
            // still calls SaveChanges in that case.
            if (Exists(entity.AttractionMark, entity.AttractionOriginFactory))
            {
                return null;
            }
            else
            {
                return base.Add(entity);
            }
        }
    }
}
