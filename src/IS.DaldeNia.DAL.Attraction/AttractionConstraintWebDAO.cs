/*
 * Returns the constraints that the inherited Get yields for an id, narrowed by dynamic search
 * criteria and ordered by the given sort, with ConstraintReason as the fallback.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionConstraintWebDAO : AttractionConstraintDAO
    {
        public AttractionConstraintWebDAO(UnitOfWorkBase context) : base(context)
        {
        }

        public List<AttractionConstraint> GetWithSortAndSearch(long id, string sort, Dictionary<string, SearchItem> searchDictionary, 
            Dictionary<string, string> searchTypeDictionary)
        {
            // The default sort string carries false after the colon, where the sibling DAOs pass
            // true. OrderDynamic decides what that flag means when no sort is supplied.
            return Get(id).WhereDynamic(searchDictionary, searchTypeDictionary).OrderDynamic(sort, "ConstraintReason:false").ToList();
        }
    }
}
