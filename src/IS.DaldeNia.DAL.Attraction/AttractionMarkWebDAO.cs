/*
 * Queries trade marks for web pages through the inherited DbSetView and GetQuery, the unit of
 * work's entity sets, and ConverAttractionMarkToAttractionMarkView. Get lists the marks linked to
 * one origin factory, with their groups loaded. GetWithPaging starts from GetQuery with the
 * caller's scope flags and optionally narrows to marks linked to factories whose name contains
 * factoryName. It then applies two dynamic search dictionaries and counts the matches. Finally it
 * loads, converts, sorts and pages in memory. GetById loads one mark with its group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using System.Data.Entity;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Core.Data.Domain.Attraction.Views;

namespace IS.DaldeNia.DAL.Attraction
{
    /// <summary>
    /// Торговая марка (AttractionMarkEdit.aspx)
    /// </summary>
    public class AttractionMarkWebDAO : AttractionMarkDAO
    {
        public AttractionMarkWebDAO(UnitOfWork context) : base(context)
        {

        }
        /// <summary>
        /// Получить список по фильтру
        /// </summary>
        /// <param name="originFactory"></param>
        /// <param name="sortString"></param>
        /// <param name="searchBy"></param>
        /// <param name="searchByType"></param>
        /// <param name="defaultSortBy"></param>
        /// <returns></returns>
        public List<AttractionMark> Get(
            AttractionOriginFactory originFactory,
            string sortString,
            IDictionary<string, SearchItem> searchBy,
            IDictionary<string, string> searchByType,
            string defaultSortBy)
        {
            // A mark qualifies if any of its factory links points to originFactory. The query
            // reads originFactory.Id with no null check.
            return DbSetView
                .Where(x => x.AttractionMarkOriginFactory.Any(y => y.AttractionOriginFactory.Id == originFactory.Id))
                .Include(x => x.AttractionMarkGroup)
                .WhereDynamic(searchBy, searchByType)
                .OrderDynamic(sortString, defaultSortBy)
                .ToList();
        }

        /// <summary>
        /// Получить список с пейджингом и сортировкой
        /// </summary>
        /// <param name="start"></param>
        /// <param name="limit"></param>

        /// <param name="searchDictionary"></param>
        /// <param name="searchTypeDictionary"></param>
        /// <param name="sortString"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<AttractionMarkView> GetWithPaging(
            Inspectorate inspectorate,
            AttractionMarkGroup  attractionMarkGroup,
            bool onlyActive,
            bool isMain,
            bool centralizedAttractionMarkReference,
            int start,
            int limit,
            string factoryName,
            Dictionary<string, SearchItem> searchDictionary,
            Dictionary<string, SearchItem> customSearchDictionary,
            Dictionary<string, string> searchTypeDictionary, 
            string sortString,
            out int count)
        {
            var query = GetQuery(inspectorate, attractionMarkGroup, onlyActive, isMain, centralizedAttractionMarkReference);

            if (!String.IsNullOrWhiteSpace(factoryName))
            {
                // Both subqueries stay IQueryable, so Entity Framework folds the nested Contains
                // filters into the database query instead of loading lists of Ids first.
                var attractionOriginFactoryQuery =
                    this._unitOfWork.DbSet<AttractionOriginFactory>().Where(x => x.Name.Contains(factoryName)).Select(y => y.Id);

                var attractionMarkOriginFactoryQuery =
                                this._unitOfWork.DbSet<AttractionMarkOriginFactory>()
                                    .Where(x => attractionOriginFactoryQuery.Contains(x.AttractionOriginFactory.Id))
                                    .Select(y => y.AttractionMark.Id);

                query = query.Where(x => attractionMarkOriginFactoryQuery.Contains(x.Id));
            }

            // Both search dictionaries are interpreted with the same searchTypeDictionary.
            query = query.WhereDynamic(searchDictionary, searchTypeDictionary).WhereDynamic(customSearchDictionary, searchTypeDictionary);


            // count is the total number of matches before paging, returned through the out
            // parameter.
            count = query.Count();

            if (count > 0)
            {
                // The whole filtered result is loaded and converted before sorting and paging,
                // which then run in memory on the view objects. start is a page index, not a row
                // offset: start 2 with limit 20 skips 40 rows and takes the next 20. When no sort
                // is given, OrderDynamic falls back to "Name:true".
                var item = ConverAttractionMarkToAttractionMarkView(query.ToList()).OrderDynamic(sortString, "Name:true").Skip(start * limit).Take(limit).ToList();
                return item;
            }

            // A zero count skips loading and conversion entirely.
            return new List<AttractionMarkView>();
        }

     

        /// <summary>
        /// The base lookup is overridden to eager-load AttractionMarkGroup. Single throws if no
        /// row, or more than one row, has the Id.
        /// </summary>
        public override AttractionMark GetById(long id)
        {
            return DbSetView.Include(x => x.AttractionMarkGroup).Single(x => x.Id == id);
        }
    }
}
