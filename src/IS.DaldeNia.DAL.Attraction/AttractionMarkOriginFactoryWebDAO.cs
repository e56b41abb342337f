/*
 * Reads and updates the links between trade marks and origin factories through the inherited DbSet
 * and DbSetView. Get lists the links of one mark with dynamic search, and sorting falls back to
 * "AttractionMark.Name:false". GetById eager-loads the factory, the mark and the certificate
 * links. SetDefault clears IsDefault on the mark's default links and then sets it on the chosen
 * link. It only changes entities in memory and issues no save.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionMarkOriginFactoryWebDAO : AttractionMarkOriginFactoryDAO
    {

        public AttractionMarkOriginFactoryWebDAO(UnitOfWork context) : base(context)
        {

        }
        /// <summary>
        /// Получить таблицу на странице AttractionMarkEdit.aspx
        /// </summary>
        /// <param name="attractionMark"></param>
        /// <param name="searchDictionary"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public List<AttractionMarkOriginFactory> Get(AttractionMark attractionMark, Dictionary<string, SearchItem> searchDictionary, Dictionary<string, string> searchTypeDictionary, string sort)
        {
            // A null mark yields an empty list instead of a query that reads Id on null.
            if (attractionMark == null)
            {
                return new List<AttractionMarkOriginFactory>();
            }

            return DbSetView
           .Where(x => x.AttractionMark.Id == attractionMark.Id)
           .WhereDynamic(searchDictionary, searchTypeDictionary)
           .OrderDynamic(sort, "AttractionMark.Name:false")
           .ToList();
        }

        public override AttractionMarkOriginFactory GetById(long id)
        {
            return DbSetView
                .Include(x => x.AttractionOriginFactory)
                .Include(x => x.AttractionMark)
                .Include(x => x.AttractionMarkOriginFactoryCertificate)
                .Single(x => x.Id == id);
        }

        /// <summary>
        /// Clearing first and then setting means the chosen row always ends up true, even if it was
        /// already the default. For example, if mark 2 has links 5 (default) and 6, SetDefault(6,
        /// 2) leaves link 5 false and link 6 true.
        /// </summary>
        public void SetDefault(long markOriginFactoryId, long markId)
        {
            // ToList loads the current defaults before the loop changes them, so the query is not
            // enumerated while being modified.
            foreach(var item in DbSet.Include(x => x.AttractionMark).Include(x => x.AttractionOriginFactory).Where(x => x.AttractionMark.Id == markId && x.IsDefault).ToList())
            {
                item.IsDefault = false;
            }

            // Single throws if markOriginFactoryId does not exist, and by then the earlier flags
            // are already cleared in memory.
            DbSet.Include(x => x.AttractionMark).Include(x => x.AttractionOriginFactory).Single(x => x.Id == markOriginFactoryId).IsDefault = true;
        }
    }
}
