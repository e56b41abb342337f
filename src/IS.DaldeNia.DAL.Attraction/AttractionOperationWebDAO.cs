/*
 * Web-facing data access for attraction operations, built on the base operation DAO and the unit
 * of work given to the constructor. Listing applies dynamic search and sorting to the base
 * per-attraction query. The single-record load eagerly fetches a wide entity graph and then calls
 * three other DAOs. The last two methods count one attraction's operations and find the
 * inspectorate of its first operation.
 */
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Attraction;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.DAL.NSI;
using IS.DaldeNia.DAL.Operation;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionOperationWebDAO : AttractionOperationDAO
    {
        #region Methods

        public AttractionOperationWebDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Filtering and sorting run on whatever GetAttractionOperations returns, with
        /// "OperationDate:false" handed to OrderDynamic as the default sort specification.
        /// </summary>
        public List<Platform.Core.Data.Operation> GetAttractionOperationsWithSearchAndSort(long attractionId, Dictionary<string, SearchItem> searchDictionary, Dictionary<string, string> searchTypeDictionary, string sort)
        {
            return GetAttractionOperations(attractionId)
                    .WhereDynamic(searchDictionary, searchTypeDictionary)
                    .OrderDynamic(sort, "OperationDate:false")
                    .ToList();
        }

        public override AttractionOperation GetById(long id)
        {
            // Each Include adds a navigation path fetched with the entity, including nested
            // certificate and mark-group chains; dropping a path means that data is no longer
            // loaded in this query.
            var result = DbSet.Include(x => x.OperationType)
                .Include(x => x.ManufacturerCountry)
                .Include(x => x.Tenant)
                .Include(x => x.AttractionOwner)
                .Include(x => x.AttractionInstallationPosition)
                .Include(x => x.AttractionSupplier)
                .Include(x => x.Examination)
                .Include(x => x.Attraction)
                .Include(x => x.Attraction.AttractionMarkOriginFactory.AttractionOriginFactory)
                .Include(x => x.Attraction.AttractionMarkOriginFactoryCertificate.AttractionCertificate)
                .Include(x => x.Attraction.AttractionMarkOriginFactoryCertificate.AttractionCertificate.AttractionCertificateCenter)
                .Include(x => x.Attraction.AttractionTechnicalCheckup)
                .Include(x => x.PotentialBiomechanicalRiskType)
                .Include(x => x.Inspector)
                .Include(x => x.Attraction.DesignatedLifeTimeUnitType)
                .Include(x => x.Attraction.AttractionMark.AttractionMarkGroup.ParentAttractionMarkGroup)
                .Where(x => x.Id == id)
                .FirstOrDefault();

            // The three DAOs share this unit of work and are called with the operation id after
            // the fetch; their results are not kept, and the method returns the entity above, or
            // null when no row has that id.
            new OperationSpecialDocumentDAO(_unitOfWork).Load(id);
            new PaidActionDAO(_unitOfWork).Load(id);
            new SubmittedDocumentDAO(_unitOfWork).Load(id);

            return result;
        }

        public int GetCountOperationForCurrentAttraction(long attractionId)
        {
            // attractionId fills the {0} placeholder, and COUNT always yields one row, so First
            // returns 0 rather than failing for an attraction with no operations.
            return _unitOfWork.ExecuteQuery<int>("SELECT COUNT(Id) FROM OperationSet_AttractionOperation WHERE Attraction_Id = {0}", attractionId).First();
        }

        public long? GetFirstInspectorateIdOperationForCurrentAttraction(long attractionId)
        {
            // Ordering by OperationDate then Id picks the earliest operation, with the lower Id
            // winning a tie on date; null is returned when the attraction has none.
            var result = DbSet.Include(x => x.Inspector).OrderBy(x => x.OperationDate).ThenBy(x => x.Id).FirstOrDefault(x => x.Attraction.Id == attractionId);

            if (result == null)
                return null;

            return result.Inspectorate_Id;
        }
        #endregion Methods
    }
}
