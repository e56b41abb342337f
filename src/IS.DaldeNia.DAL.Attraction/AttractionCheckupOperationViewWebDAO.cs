/*
 * Reads checkup operation rows from the vwAttractionCheckupOperation view with raw SQL for one
 * person number. It then filters and sorts them in memory with the dynamic search helpers,
 * ordering by PersonNumber by default.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction.Reference;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionCheckupOperationViewWebDAO : AttractionCheckupOperationViewDAO
    {
        public AttractionCheckupOperationViewWebDAO(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public List<AttractionCheckupOperationView> GetWithSortAndSearch(long id, string registrationDocument, long personNumber, 
            string sort, Dictionary<string, SearchItem> search, Dictionary<string, string> searchType)
        {
            // A row matches when it belongs to the attraction id or carries the given registration
            // certificate number. Both numbers are formatted into the SQL text, while the document
            // number is passed as a parameter, and a null document becomes an empty string.
            string sql = $"SELECT * FROM vwAttractionCheckupOperation WHERE PersonNumber = {personNumber} AND (Attraction_Id = {id} OR RegistrationCertificateNumber = @registrationDocument)";
            var entities = _unitOfWork.ExecuteQuery<AttractionCheckupOperationView>(sql,
                new SqlParameter("@registrationDocument", registrationDocument ?? string.Empty)).ToList();
            return entities.WhereDynamic(search, searchType).OrderDynamic(sort, "PersonNumber:true").ToList();
        }
    }
}
