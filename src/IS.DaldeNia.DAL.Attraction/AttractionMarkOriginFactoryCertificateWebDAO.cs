/*
 * Reads the certificate links of a mark–origin factory pairing through the inherited DbSetView.
 * Get returns an empty list for a null pairing. Otherwise it keeps the rows of that pairing whose
 * certificate is active, loads each certificate's center, and then applies the caller's dynamic
 * search and sort. GetById loads one link together with both its pairing and its certificate.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using IS.DaldeNia.Core.Data.Domain.Attraction.Views;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionMarkOriginFactoryCertificateWebDAO : AttractionMarkOriginFactoryCertificateDAO
    {
        public AttractionMarkOriginFactoryCertificateWebDAO(UnitOfWork context) : base(context)
        {

        }

        /// <summary>
        /// Получить дочерние элементы для марок по производителю
        /// </summary>
        /// <param name="markOriginFactory"></param>
        /// <returns></returns>
        public List<AttractionMarkOriginFactoryCertificate> Get(AttractionMarkOriginFactory markOriginFactory, string sortString, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType, string defaultSortBy)
        {
            // This early return keeps the query below from reading Id on a null pairing, and it
            // gives callers an empty list instead of an error.
            if (markOriginFactory == null)
            {
                return new List<AttractionMarkOriginFactoryCertificate>();
            }

            //получить только действующие сертификаты 
            return DbSetView
                .Include(x => x.AttractionCertificate.AttractionCertificateCenter)
                .Where(x => x.AttractionMarkOriginFactory.Id == markOriginFactory.Id && x.AttractionCertificate.IsActive)
                .WhereDynamic(searchBy, searchByType)
                .OrderDynamic(sortString, defaultSortBy)
                .ToList();
        }

        /// <summary>
        /// The base lookup is overridden so that the pairing and the certificate are eager-loaded
        /// with the row. Single throws if the Id is absent or duplicated.
        /// </summary>
        public override AttractionMarkOriginFactoryCertificate GetById(long id)
        {
            return DbSetView.Include(x => x.AttractionMarkOriginFactory)
                            .Include(x => x.AttractionCertificate)
                            .Single(x => x.Id == id);
        }
    }
}
