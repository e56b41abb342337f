/*
 * Reads a register from a database view with raw SQL, filtered by inspectorate and by a date
 * column, either whole or one page at a time. Subclasses supply the view, the date column and a
 * name. GetQuery builds the shared WHERE clause; in every query its {0}, {1} and {2} become SQL
 * parameters for the inspectorate id and the two date bounds. The paging overloads first add an id
 * list and a search fragment. They then count the matching rows and wrap the same SQL in
 * GetPagingWithIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Базовый объект доступа к реестру, читаемому из представления viewName.
    /// </summary>
    public abstract class AbstractRegisterDAO<T> : AbstractDAO<T> where T : class
    {
        protected AbstractRegisterDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Наименование реестра.
        /// </summary>
        protected abstract string registerName { get; }

        /// <summary>
        /// Представление, из которого читается реестр.
        /// </summary>
        protected abstract string viewName { get; }

        /// <summary>
        /// Столбец даты реестра: по нему отбирается период и сортируются записи при первоначальной загрузке.
        /// </summary>
        protected abstract string orderBy { get; }

        /// <summary>
        /// An inspectorate that is null or has Code 0 passes null for {0}, so all inspectorates are
        /// read. The bounds are inclusive (&gt;= and &lt;=), so an endDate at midnight leaves out
        /// later times on that day.
        /// </summary>
        public virtual List<T> Get(Inspectorate inspectorate, DateTime? startDate, DateTime? endDate)
        {
            return _unitOfWork.ExecuteQuery<T>(GetQuery() + " ORDER BY " + orderBy,
                inspectorate != null && inspectorate.Code != 0 ? (long?)inspectorate.Id : null, startDate, endDate).ToList();
        }

        public List<T> GetWithPaging(long? inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out int count, List<long> selectedItemsId)
        {
            var sql = GetQuery();
            // The ids are joined as text: for example, [3, 7] adds AND Id IN (3,7). A null or
            // empty list adds nothing.
            if (selectedItemsId != null && selectedItemsId.Count > 0)
                sql += " AND Id IN (" + string.Join(",", selectedItemsId) + ")";
            // search is SQL text appended right after the WHERE conditions, so it has to start
            // with a connective such as AND.
            if (!string.IsNullOrWhiteSpace(search))
                sql += search;

            // The count runs over the filtered SQL before paging, so count is the total across all
            // pages.
            count = _unitOfWork.ExecuteQuery<int>("SELECT COUNT(*) FROM (" + sql + ") t", inspectorate_Id, dateFrom, dateTo).First();
            // An empty sort falls back to the date column ascending, and "Name:false" orders by
            // Name DESC. For example, start 20 with limit 10 returns RowIndex 21 to 30.
            return _unitOfWork.ExecuteQuery<T>(GetPagingWithIndex(sql, start, limit, string.IsNullOrWhiteSpace(sort) ? orderBy : sort), inspectorate_Id, dateFrom, dateTo).ToList();
        }

        /// <summary>
        /// Runs the same query without an id list; only the total comes back wrapped in a
        /// TotalCounter.
        /// </summary>
        public List<T> GetWithPaging(long? inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out ITotalCounter count)
        {
            int total;
            var result = GetWithPaging(inspectorate_Id, dateFrom, dateTo, start, limit, sort, search, out total, null);
            count = new TotalCounter { Count = total };
            return result;
        }

        public List<T> GetWithPaging(long? inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out int count)
        {
            return GetWithPaging(inspectorate_Id, dateFrom, dateTo, start, limit, sort, search, out count, null);
        }

        private string GetQuery()
        {
            // {0} appears twice but becomes a single parameter. When a parameter is null, its
            // condition is true, so that filter drops out.
            return "SELECT * FROM " + viewName + " WHERE ({0} IS NULL OR Inspectorate_Id = {0})"
                   + " AND ({1} IS NULL OR " + orderBy + " >= {1}) AND ({2} IS NULL OR " + orderBy + " <= {2})";
        }
    }
}
