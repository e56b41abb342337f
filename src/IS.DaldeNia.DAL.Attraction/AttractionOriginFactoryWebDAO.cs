/*
 * Pages origin-factory lists in memory. The base Get result is materialized, then dynamically
 * filtered, sorted with Name as the default, counted and sliced. An active-only variant reuses
 * that pipeline before applying its own filter.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System.Collections.Generic;
using System.Linq;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionOriginFactoryWebDAO : AttractionOriginFactoryDAO
    {
        #region Methods

        public AttractionOriginFactoryWebDAO(UnitOfWork context)
            : base(context)
        {
        }

        public List<AttractionOriginFactory> GetWithPaging(Inspectorate currentInsp, bool isMain, bool centralizedMarkReference, Dictionary<string, SearchItem> searchDictionary, Dictionary<string, string> searchTypeDictionary, string sort, int start, int limit, out int count)
        {
            var result = new List<AttractionOriginFactory>();

            // Both branches differ only in the isMain value passed through to Get.
            if (!isMain)
                result = Get(currentInsp, false, centralizedMarkReference, false);
            else
                result = Get(currentInsp, true, centralizedMarkReference, false);

            result = result.WhereDynamic(searchDictionary, searchTypeDictionary).OrderDynamic(sort, "Name:true").ToList();
            // count is the number of filtered rows before paging: with 45 matches, start 20 and
            // limit 10 it is 45, and items 21 to 30 are returned.
            count = result.Count;
            return result.Skip(start).Take(limit).ToList();
        }

        public List<AttractionOriginFactory> GetActiveWithPaging(Inspectorate curretnInsp, bool isMain, bool centralizedMarkReference, Dictionary<string, SearchItem> searchDictionary, Dictionary<string, string> searchTypeDictionary, string sort, int start, int limit, out int count)
        {
            // Requests the full filtered, sorted list (start 0, limit int.MaxValue), drops
            // inactive rows, then recounts, so 45 matches with 30 active give a count of 30 before
            // the page is taken.
            var result = GetWithPaging(curretnInsp, isMain, centralizedMarkReference, searchDictionary, searchTypeDictionary, sort, 0, int.MaxValue, out count)
               .Where(x => x.IsActive)
               .ToList();
            count = result.Count;

            return result.Skip(start).Take(limit).ToList();
        }

        #endregion Methods
    }
}
