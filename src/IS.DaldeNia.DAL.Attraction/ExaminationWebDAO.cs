/*
 * Lists the examinations of one attraction operation, with dynamic search and sorting layered over
 * the base query.
 */
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System.Collections.Generic;
namespace IS.DaldeNia.DAL.Attraction
{
    public class ExaminationWebDAO : ExaminationDAO
    {
        #region Methods

        public ExaminationWebDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public List<Examination> GetExaminationsByAttractionOperationIDWithSortAndSearch(long id, Dictionary<string, SearchItem> searchDictionary, Dictionary<string, string> searchTypeDictionary, string sort)
        {
            // id is the operation id passed to the base lookup. "ExaminationDate:false" is the
            // default sort specification, and all matching rows are returned without paging.
            return GetExaminationsByAttractionOperationID(id)
                    .WhereDynamic(searchDictionary, searchTypeDictionary)
                    .OrderDynamic(sort, "ExaminationDate:false")
                    .ToList();                    
        }

        #endregion Methods
    }
}
