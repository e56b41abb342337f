/*
 * Fetches rows of vwAttractionCheckupOtherInspectorate for one person number with raw SQL and
 * applies dynamic search in memory. It reports the match count and returns every match sorted, by
 * AttractionName by default.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionCheckupOtherInspectorateViewWebDAO : AttractionCheckupOtherInspectorateViewDAO
    {
        public AttractionCheckupOtherInspectorateViewWebDAO(UnitOfWorkBase context) : base(context)
        {
        }

        public List<AttractionCheckupOtherInspectorateView> GetWithSearchAndSort(long personNumber, out int count, 
            Dictionary<string, SearchItem> search, Dictionary<string, string> searchType, string sort)
        {
            string sql = $"SELECT * FROM vwAttractionCheckupOtherInspectorate WHERE PersonNumber = {personNumber}";
            var entities = _unitOfWork.ExecuteQuery<AttractionCheckupOtherInspectorateView>(sql).WhereDynamic(search, searchType).ToList();
            // count is the number of rows left after search filtering. No paging follows, so it
            // equals the length of the returned list.
            count = entities.Count;
            return entities.OrderDynamic(sort, "AttractionName:true").ToList();
        }
    }
}
