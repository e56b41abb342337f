/*
 * Queries the suspensions of attractions, loading each with its renewal operation and its
 * inspector's inspectorate through DbSetView. Get and the GetAllQueryMain override share
 * GetQuery's filter on the attraction id, so both list the same rows for the same attraction. Two
 * single-row lookups find a suspension by its renewal link: one looks for a suspension with none
 * yet, the other for the suspension tied to a given renewal operation.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Entity;
    using Platform.DAL.Common;
    using Core.Data;
    using Core.Data.Infrastructure.ParamQuery;
    using Platform.Core.Data.Infrastructure.ParamQuery;
    using Core.Data.Infrastructure.ParamQuery.Attraction;

    /// <summary>
    /// Объект доступа к данным AttractionSuspension.
    /// </summary>
    public class AttractionSuspensionDAO : AbstractDAO<AttractionSuspension>, IAttractionSuspensionDAO
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public AttractionSuspensionDAO(UnitOfWorkBase context)
            : base(context)
        { }
        protected override IQueryable<AttractionSuspension> DbSetView
        {
            get
            {
                return
                    DbSet.Include(x => x.AttractionRenewalOperation)
                        .Include(x => x.Inspector.Inspectorate);
            }
        }

        private IQueryable<AttractionSuspension> GetQuery(long attraction_Id)
        {
            return DbSetView.Where(x =>
                x.Attraction_Id == attraction_Id);
        }

        /// <summary>
        /// Список объектов по ID аттракциона.
        /// </summary>
        /// <returns></returns>
        public List<AttractionSuspension> Get(long attraction_Id)
        {
            return GetQuery(attraction_Id).ToList();
        }

        /// <summary>
        /// GetAllQueryMain.
        /// </summary>
        /// <param name="param">Параметры запроса.</param>
        /// <returns></returns>
        protected override IQueryable<AttractionSuspension> GetAllQueryMain(BaseQueryParam param)
        {
            // The base signature accepts any BaseQueryParam, so another subtype, or null, is
            // rejected here with an exception before AttractionId is read.
            if (!(param is AttractionSuspensionQueryParam))
            {
                throw new System.Exception("param не является типом AttractionSuspensionQueryParam.");
            }

            AttractionSuspensionQueryParam queryParam = (AttractionSuspensionQueryParam)param;

            return GetQuery(queryParam.AttractionId);
        }

        /// <summary>
        /// Получение приостановок attraction_AttractionId.
        /// </summary>
        /// <param name="attraction_Id"></param>
        /// <returns></returns>
        public AttractionSuspension GetByAttractionId(long attraction_Id)
        {
            // A null AttractionRenewalOperation_Id means no renewal is linked. With no ordering,
            // any one of several such rows may come back, and null when there is none.
            return DbSetView.Where(x => x.Attraction_Id == attraction_Id && x.AttractionRenewalOperation_Id == null).FirstOrDefault();
        }

        /// <summary>
        /// ПолучениеприостановкичерезВозобновление.
        /// </summary>
        /// <param name="operation_Id"></param>
        /// <returns></returns>
        public AttractionSuspension GetByRenewalOperationId(long operation_Id)
        {
            // Returns null when no suspension is linked to this renewal operation.
            return DbSetView.Where(x => x.AttractionRenewalOperation_Id == operation_Id)
                .FirstOrDefault();
        }

    }
}
