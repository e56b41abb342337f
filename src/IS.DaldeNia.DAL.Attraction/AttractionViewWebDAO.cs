/*
 * Serves attraction register lists from raw SQL that SqlQueryCreater builds or that is written
 * inline, run through the unit of work and then filtered, counted, sorted and paged. The public
 * paging method filters and pages in memory after materializing. The suspension list counts and
 * pages in SQL, and the print method returns every matching row. Calls made through
 * IAbstractWebRegisterDAO are routed explicitly to the base class overloads.
 */
using System;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Attraction.Infrastructure;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.NSI;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System.Collections.Generic;
namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionViewWebDAO : AttractionViewDAO, IAbstractWebRegisterDAO<Core.Data.AttractionView>
    {
        #region Methods

        public AttractionViewWebDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public List<AttractionView> GetWithPaging(long? inspectorate_Id, DateTime? startDate, DateTime? endDate, DateTime? startDateDereg, DateTime? endDateDereg, out int count, string sortString, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType, int start, int limit, int type, long? attractionIdentity)
        {
            object[] parameters;
            // The builder returns the SQL and fills parameters to match its placeholders, so both
            // must go to ExecuteQuery together.
            var sql = SqlQueryCreater.BuildAttractionSqlQuery(inspectorate_Id, type, startDate, endDate, startDateDereg, endDateDereg, out parameters, false, attractionIdentity);
            var result = _unitOfWork.ExecuteQuery<AttractionView>(sql, parameters).ToList().WhereDynamic(searchBy, searchByType).ToList();
            // count is taken after the in-memory search but before sorting and paging, so it
            // covers every matching row; OrderDynamic gets no default sort here.
            count = result.Count;
            return result.OrderDynamic(sortString).Skip(start).Take(limit).ToList();
        }

        public List<AttractionView> GetWithPagingForSuspension(long? inspectorate_Id, out int count, string sortString, string search, int start, int limit)
        {
            // {0} IS NULL makes the inspectorate filter optional, so a null id lists all
            // inspectorates. {1} is the current time, which selects non-archived, unsuspended
            // attractions whose registration or placement end date has passed.
            var sql = "SELECT * FROM vwAttraction WHERE IsArchive = 0 AND ({0} IS NULL OR Inspectorate_Id = {0}) AND IsSuspended = 0 AND (DateEndRegistration < {1} OR DateEndPlacement < {1})";

            // The search text is appended verbatim after the closing parenthesis, so it has to be
            // a complete SQL continuation with its own leading connector.
            if (!string.IsNullOrWhiteSpace(search))
                sql += search;

            // The same SQL, wrapped for counting, gives the total before GetPagingWithIndex builds
            // the page from start, limit and sortString.
            count = _unitOfWork.ExecuteQuery<int>(SqlQueryCreater.WrapRequestInCount(sql), inspectorate_Id, DateTime.Now).First();

            return _unitOfWork.ExecuteQuery<AttractionView>(GetPagingWithIndex(sql, start, limit, sortString), inspectorate_Id, DateTime.Now).ToList();
        }

        public List<AttractionView> GetRegisterForPrint(long? inspectorate_Id, DateTime? startDate, DateTime? endDate, DateTime? startDateDereg, DateTime? endDateDereg, string sortString, IDictionary<string, string> searchBy, int type, bool isForSuspensionRegister)
        {
            object[] parameters;
            var sql = SqlQueryCreater.BuildAttractionSqlQuery(inspectorate_Id, type, startDate, endDate, startDateDereg, endDateDereg, out parameters, isForSuspensionRegister);
            // Printing uses no paging. Plain string search values are wrapped into SearchItem
            // objects, and a null searchBy reaches WhereDynamic as null through the ?. operator.
            return _unitOfWork.ExecuteQuery<AttractionView>(sql, parameters).ToList().WhereDynamic(searchBy?.ToDictionary(x => x.Key, x => new SearchItem { Value = x.Value }), null).OrderDynamic(sortString).ToList();
        }
        
        /// <summary>
        /// These explicit implementations send interface calls to the base class GetWithPaging
        /// overloads, which share a name with the public method above but have different
        /// signatures; this one also takes selected item ids.
        /// </summary>
        List<AttractionView> IAbstractWebRegisterDAO<AttractionView>.GetWithPaging(long? Inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out int count, List<long> selectedItemsId)
        {
            return base.GetWithPaging(Inspectorate_Id, dateFrom, dateTo, start, limit, sort, search, out count, selectedItemsId);
        }

        /// <summary>
        /// This variant reports the total through an ITotalCounter rather than an int.
        /// </summary>
        List<AttractionView> IAbstractWebRegisterDAO<AttractionView>.GetWithPaging(long? Inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out ITotalCounter count)
        {
            return base.GetWithPaging(Inspectorate_Id, dateFrom, dateTo, start, limit, sort, search, out count);
        }

        List<AttractionView> IAbstractWebRegisterDAO<AttractionView>.GetWithPaging(long? Inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out int count)
        {
            return base.GetWithPaging(Inspectorate_Id, dateFrom, dateTo, start, limit, sort, search, out count);
        }
        #endregion Methods
    }
}
