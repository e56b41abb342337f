/*
 * Pages installation-position view rows using hand-built SQL. A COUNT over the same filtered
 * select runs first, and the row query runs only when that count finds matches. GetQuery builds
 * the inspectorate, active and extra search conditions, GetQueryForCount wraps that select as a
 * subquery, and GetPaging adds page, limit and sort. Any failure is rethrown as a general
 * exception whose message carries the full inner message text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionInstallationPositionViewWebDAO : AttractionInstallationPositionViewDAO
    {
        public AttractionInstallationPositionViewWebDAO(UnitOfWork context) : base(context)
        {
        }
        public List<AttractionInstallationPositionView> GetWithPaging(Inspectorate currentInsp, bool isMain, int limit, int page, string sort, string search,
            bool isActive, out int count)
        {
            try
            {
                count = _unitOfWork.ExecuteQuery<int>(GetQueryForCount(currentInsp, isMain, search, isActive)).Single();
                // When count is zero, the row query and paging are skipped and an empty list is
                // returned.
                if (count > 0)
                {
                    var query = GetQuery(currentInsp, isMain, search, isActive);
                    query = GetPaging(query, page, limit, sort);
                    return _unitOfWork.ExecuteQuery<AttractionInstallationPositionView>(query).ToList();
                }
                return new List<AttractionInstallationPositionView>();
            }
            catch (Exception e)
            {
                // ExceptionHelper.GetFullMessage copies the cause's message text into the new
                // message, but the cause is not attached as the inner exception.
                throw new Exception(
                   $"Ошибка получения данных по местам установки аттракционов:{Environment.NewLine}{ExceptionHelper.GetFullMessage(e)}");
            }
        }

        private string GetQuery(Inspectorate currentInsp, bool isMain, string search, bool isActive)
        {
            var query = "SELECT * FROM " + viewName;
            // For the main inspectorate, a null currentInsp selects rows with InspectorateCode 0,
            // and otherwise the current inspectorate's code is used. The non-main branch always
            // reads currentInsp.Code, so it needs a non-null inspectorate.
            if (isMain)
            {
                query = currentInsp == null
                    ? query + " WHERE InspectorateCode = 0"
                    : $"{query} WHERE InspectorateCode = {currentInsp.Code}";
            }
            else
            {
                query = $"{query} WHERE InspectorateCode = {currentInsp.Code}";
            }
            if(isActive)
                query = query + " AND IsActive = 1";
            // search is appended verbatim after one space. It must therefore begin with its own
            // connective, such as AND, to continue the WHERE clause.
            if (!string.IsNullOrWhiteSpace(search))
            {
                query = query + " " + search;
            }
            return query;
        }

        private string GetQueryForCount(Inspectorate currentInsp, bool isMain, string search, bool isActive)
        {
            // The derived table needs an alias, here t, because SQL Server rejects an unnamed
            // subquery in FROM.
            return "SELECT COUNT(*) FROM (" + GetQuery(currentInsp, isMain, search, isActive) + ") t";
        }
    }
}
