/*
 * Lists one person's attraction personnel records from the view set, with dynamic search and
 * sorting and Name as the default sort key.
 */
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;
using System.Collections.Generic;
namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionPersonalWebDAO : AttractionPersonalDAO
    {
        #region Methods

        public AttractionPersonalWebDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public List<AttractionPersonal> GetAttractionPersonalByPersonIdWithSearchAndSort(long personId, Dictionary<string, SearchItem> searchDictionary, Dictionary<string, string> searchTypeDictionary, string sort)
        {
            // The person filter is applied to the DbSetView query first, so the dynamic search and
            // sort only see that person's rows; ToList runs the query.
            return DbSetView.Where(x => x.Person.Id == personId)
                     .WhereDynamic(searchDictionary, searchTypeDictionary)
                     .OrderDynamic(sort, "Name:true")
                     .ToList();
        }

        #endregion Methods
    }
}
