/*
 * Reads and deactivates Qualification records scoped by inspectorate. One private query method
 * applies the scope and activity filter on DbSetView, which loads the Inspectorate. Get and
 * GetActive call it directly, and GetAllQueryMain calls it after translating an
 * AttractionQualificationQueryParam. Deactivation clears IsActive and commits rather than removing
 * the row.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System;
namespace IS.DaldeNia.DAL.Attraction
{
    public class QualificationDAO : AbstractDAO<Qualification>
    {
        public QualificationDAO(UnitOfWorkBase context) : base(context) { }

        protected override IQueryable<Qualification> DbSetView
        {
            get
            {
                return DbSet.Include(x => x.Inspectorate);
            }
        }

        public List<Qualification> GetActive(Inspectorate curretnInsp, bool isMain)
        {
            // Passes onlyActive as true, so only qualifications with IsActive set are returned for
            // the chosen scope.
            return Get(curretnInsp, isMain, true).ToList();
        }

        private IQueryable<Qualification> GetQuery(Inspectorate curretnInsp, bool isMain, bool onlyActive)
        {
            // A non-main caller, or a main caller with an inspectorate, gets rows of that
            // inspectorate's Id. A main caller with a null inspectorate gets rows whose
            // inspectorate Code is 0. For example, (inspectorate 7, false, false) returns every
            // qualification of inspectorate 7, active or not.
            if (!isMain)
                return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id);
            if (curretnInsp != null)
                return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id);
            return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0);
        }

        public List<Qualification> Get(Inspectorate curretnInsp, bool isMain, bool onlyActive = false)
        {
            return GetQuery(curretnInsp, isMain, onlyActive).ToList();
        }

        public void DeactivateAndCommit(long id)
        {
            try
            {
                // Clears IsActive and saves at once. Any exception from GetById or SaveChanges is
                // wrapped in an ApplicationException that keeps the original as inner exception.
                var item = GetById(id);
                item.IsActive = false;
                _unitOfWork.SaveChanges();
            }
            catch (Exception e)
            {
                throw new ApplicationException("Невозможно удалить запись. Вероятно, запись используется другими таблицами.", e);
            }
        }


        protected override IQueryable<Qualification> GetAllQueryMain(BaseQueryParam param)
        {
            // Any other parameter type throws here, before a query is built.
            if (!(param is AttractionQualificationQueryParam))
                throw new Exception("param не является типом AttractionQualificationQueryParam.");
            var param_ = (AttractionQualificationQueryParam)param;
            // Only the Id is set on the stub Inspectorate, since the filter compares nothing else.
            // A null inspectorate_Id with IsMain set selects the code-0 rows, and IsSelect becomes
            // onlyActive.
            var current_insp = param_.inspectorate_Id.HasValue ? new Inspectorate
                                   {
                                       Id = param_.inspectorate_Id.Value
                                   } : null;
            return GetQuery(current_insp, param_.IsMain, param_.IsSelect);
        }

    }
}
