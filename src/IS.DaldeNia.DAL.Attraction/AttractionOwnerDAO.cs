/*
 * Queries attraction owners scoped to an inspectorate and soft-deletes them. DbSetView always
 * joins in the inspectorate, and GetQuery filters on it. GetAllMain's query parameters reach
 * GetQuery through GetAllQueryMain, which turns them into an inspectorate stub and an active-only
 * flag.
 */
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using System.Data.Entity;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using Infrastructure = System.Data.Entity.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference;
using System;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.DAL.Operation;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionOwnerDAO : AbstractDAO<AttractionOwner>
    {
        public AttractionOwnerDAO(UnitOfWorkBase context)
            : base(context)
        {
        }


        /// <summary>
        /// Деактивировать и сохранить
        /// </summary>
        /// <param name="id"></param>
        public void DeactivateAndCommit(long id)
        {
            try
            {
                // Soft delete: the row stays and only IsActive is cleared before saving.
                var owner = GetById(id);
                owner.IsActive = false;
                _unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                // Any failure, including from the lookup, is wrapped with the original kept as the
                // inner exception.
                throw new ApplicationException("Невозможно удалить запись. Вероятно, запись используется другими таблицами.", ex);
            }
        }

        /// <summary>
        /// With onlyActive false, inactive owners are returned as well.
        /// </summary>
        public IQueryable<AttractionOwner> GetQuery(Inspectorate curretnInsp, bool isMain, bool onlyActive = false)
        {
            // Outside the main context the inspectorate's Id is always read, so callers must pass
            // a non-null inspectorate here.
            if (!isMain)
            {
                var result = DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id);
                return result;
            }

            if (curretnInsp != null)
            {
                return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id);
            }

            // In the main context with no inspectorate, only owners whose inspectorate Code is 0
            // are returned.
            return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0);
        }

        protected override IQueryable<AttractionOwner> DbSetView
        {
            get
            {
                // Includes Inspectorate so every query built on this view can filter on and return
                // it.
                return DbSet.Include(x => x.Inspectorate);
            }
        }

        protected override IQueryable<AttractionOwner> GetAllQueryMain(BaseQueryParam param)
        {
            // Only AttractionOwnerQueryParam is accepted; any other parameter type throws.
            if (!(param is AttractionOwnerQueryParam))
            {
                throw new Exception("param не является типом AttractionOwnerQueryParam.");
            }
            var tmpParam = (AttractionOwnerQueryParam)param;

            // A stub holding only the Id is enough, since GetQuery reads nothing else from it.
            Inspectorate curretnInsp = tmpParam.inspectorate_Id.HasValue ? new Inspectorate
            {
                Id = tmpParam.inspectorate_Id.Value
            } : null;
            // IsMain and IsSelect must both have values, or Value throws. The active-only flag is
            // the inverse of IsSelect: IsSelect true returns all owners, IsSelect false only
            // active ones.
            return GetQuery(curretnInsp, tmpParam.IsMain.Value, !tmpParam.IsSelect.Value);
        }
    }
}
