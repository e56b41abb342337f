/*
 * Data access for attraction suppliers scoped by inspectorate, loading each supplier with its
 * Inspectorate included through DbSetView. GetQuery holds the scoping rule, which both the list
 * methods and GetAllQueryMain use. GetAllQueryMain turns an AttractionSupplierQueryParam into
 * GetQuery's arguments. Removal is a soft delete that clears IsActive and saves the unit of work
 * immediately.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Transactions;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionSupplierDAO : AbstractDAO<AttractionSupplier>
    {
        public AttractionSupplierDAO(UnitOfWorkBase context) : base(context)
        {
        }

        protected override IQueryable<AttractionSupplier> DbSetView
        {
            get { return DbSet.Include(x => x.Inspectorate); }
        }

        /// <summary>
        /// Loads the full scoped list and filters IsActive in memory, whereas Get with onlyActive
        /// true filters in the database. Both calls yield the same rows.
        /// </summary>
        public List<AttractionSupplier> GetActive(Inspectorate curretnInsp, bool isMain)
        {
            return Get(curretnInsp, isMain).Where(x => x.IsActive).ToList();
        }

        private IQueryable<AttractionSupplier> GetQuery(Inspectorate curretnInsp, bool isMain, bool onlyActive)
        {
            // Non-main callers must pass an inspectorate, and main callers with a null
            // inspectorate get the shared rows with code 0. The term (!onlyActive || x.IsActive)
            // drops the active check when onlyActive is false.
            if (!isMain)
            {
                return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id);
            }

            if (curretnInsp != null)
            {
                return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Id == curretnInsp.Id);
            }

            return DbSetView.Where(x => (!onlyActive || x.IsActive) && x.Inspectorate.Code == 0);
        }

        public List<AttractionSupplier> Get(Inspectorate curretnInsp, bool isMain, bool onlyActive = false)
        {
            return GetQuery(curretnInsp, isMain, onlyActive).ToList();
        }

        public AttractionSupplier GetByName(string name)
        {
            // Queries DbSet without the Inspectorate include and returns the first exact name
            // match, or null when there is none.
            return DbSet.FirstOrDefault(x => x.Name.Equals(name));
        }

        public void DeactivateAndCommit(long id)
        {
            try
            {
                // Any failure, whether from GetById or SaveChanges, becomes an
                // ApplicationException with a fixed message that says the record is likely
                // referenced by other tables. The original exception is kept as the cause.
                var entity = GetById(id);
                entity.IsActive = false;
                _unitOfWork.SaveChanges();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(
                    "Невозможно удалить запись. Вероятно, запись используется другими таблицами.", ex);
            }
        }

        protected override IQueryable<AttractionSupplier> GetAllQueryMain(BaseQueryParam param)
        {
            if (!(param is AttractionSupplierQueryParam))
            {
                throw new Exception("param не является типом AttractionSupplierQueryParam.");
            }

            var queryParam = (AttractionSupplierQueryParam) param;
            // Only the inspectorate Id is known here, so a stub Inspectorate holding just the Id
            // is built. GetQuery compares only Id on this path, and IsSelect serves as onlyActive.
            // With no inspectorate_Id and IsMain true, the result is the code 0 rows.
            var inspectorate = queryParam.inspectorate_Id.HasValue ? new Inspectorate{Id = queryParam.inspectorate_Id.Value} : null;

            return GetQuery(inspectorate, queryParam.IsMain, queryParam.IsSelect);
        }
    }
}
