/*
 * Reads ODOPM messages, either one per attraction or as a filtered, sorted page. GetAllWithPaging
 * also reports the total match count so a caller can build pager controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using System.Data.Entity;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using Infrastructure = System.Data.Entity.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.DAL.Attraction
{
    public class OdopmMessageDAO : AbstractDAO<OdopmMessage>
    {
        public OdopmMessageDAO(UnitOfWork context) 
            : base(context)
        {
        }

        /// <summary>
        /// FirstOrDefault returns null when the attraction has no message. With several messages it
        /// returns one of them in no defined order.
        /// </summary>
        public OdopmMessage GetByAttractionId(long attraction_Id)
        {
            return DbSetView
                .Where(x => x.Attraction_Id == attraction_Id)
                .FirstOrDefault();
        }

        public List<OdopmMessage> GetAllWithPaging(int page, int limit, string sortBy, string defaultSortBy,
            IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType, out int count)
        {
            var result = DbSetView
                .WhereDynamic(searchBy, searchByType)
                .OrderDynamic(sortBy, defaultSortBy);
            // Counted after filtering but before Skip and Take, so count is the total across all
            // pages rather than the size of this page.
            count = result.Count();
            // The offset comes from GetOffset for the given page and limit, and Take caps the page
            // at limit rows.
            var list = result
                .Skip(GetOffset(page, limit))
                .Take(limit)
                .ToList();
            return list;
        }
    }
}
