/*
 * Returns one attraction's technical checkups from the base Get, passed through the dynamic search
 * and sort helpers.
 */
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System.Collections.Generic;
namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionTechnicalCheckupWebDAO : AttractionTechnicalCheckupDAO
    {
        #region Methods

        public AttractionTechnicalCheckupWebDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public List<AttractionTechnicalCheckup> GetWithSearchAndSort(long attraction_Id, Dictionary<string, SearchItem> searchDictionary, Dictionary<string, string> searchTypeDictionary, string sort)
        {
            // "CheckupDate:true" is the default sort specification, and no paging is applied, so
            // every matching checkup is returned.
            return Get(attraction_Id)
                    .WhereDynamic(searchDictionary, searchTypeDictionary)
                    .OrderDynamic(sort, "CheckupDate:true")
                    .ToList();                    
        }

        #endregion Methods
    }
}
