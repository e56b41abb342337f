/*
 * Returns the active certificates of one origin factory, narrowed by dynamic search criteria and
 * ordered by the given sort string or the caller's default.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionCertificateWebDAO : AttractionCertificateDAO
    {
        public AttractionCertificateWebDAO(UnitOfWork context) : base(context)
        {
        }

        public List<AttractionCertificate> GetCertificateByFactory(long factory_id, string sortString, IDictionary<string, SearchItem> searchBy,
           IDictionary<string, string> searchByType, string defaultSortBy)
        {
            // The factory and IsActive conditions run in the database. ToList then loads those
            // rows, so WhereDynamic and OrderDynamic work in memory on the loaded list.
            var query = DbSetView.Where(x => x.AttractionOriginFactory.Id == factory_id && x.IsActive).ToList()
                .WhereDynamic(searchBy, searchByType).ToList();
            var orderQuery = query.OrderDynamic(sortString, defaultSortBy);
            return orderQuery.ToList();
        }
    }
}
