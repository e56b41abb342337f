/*
 * Loads attraction certificate centers visible to an inspectorate, applies dynamic search and sort
 * in memory, and returns one page along with the total match count. GetWithPaging chooses the
 * inspectorate filter and materializes the rows from DbSetView before the dynamic filtering.
 * GetActiveWithPaging reuses it with an unbounded page, keeps only active rows, and then pages
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionCertificateCenterWebDAO : AttractionCertificateCenterDAO
    {
        public AttractionCertificateCenterWebDAO(UnitOfWorkBase context) : base(context)
        {
        }

        public List<AttractionCertificateCenter> GetWithPaging(Inspectorate curretnInsp, bool isMain,
            bool centralizedMarkReference, Dictionary<string, SearchItem> searchDictionary,
            Dictionary<string, string> searchTypeDictionary, string sort, int start, int limit, out int count)
        {
            List<AttractionCertificateCenter> entities;
            // Outside the main inspectorate, centers come from the current inspectorate, or from
            // the shared set with inspectorate code 0 when centralizedMarkReference is set. In the
            // main inspectorate, a non-null current inspectorate narrows the set, and otherwise
            // code 0 is used.
            if (!isMain)
            {
                entities = !centralizedMarkReference
                    ? DbSetView.Where(x => x.Inspectorate.Id == curretnInsp.Id).ToList()
                    : DbSetView.Where(x => x.Inspectorate.Code == 0).ToList();
            }
            else if (curretnInsp != null)
            {
                entities = DbSetView.Where(x => x.Inspectorate.Id == curretnInsp.Id).ToList();
            }
            else
            {
                entities = DbSetView.Where(x => x.Inspectorate.Code == 0).ToList();
            }
            // count is taken after filtering but before Skip/Take, so it is the total number of
            // matches. For example, 45 matches with start 40 and limit 20 give count 45 and 5
            // rows. The default sort is Name.
            entities = entities.WhereDynamic(searchDictionary, searchTypeDictionary).OrderDynamic(sort, "Name:true").ToList();
            count = entities.Count;
            return entities.Skip(start).Take(limit).ToList();
        }

        public List<AttractionCertificateCenter> GetActiveWithPaging(Inspectorate curretnInsp, bool isMain,
           bool centralizedMarkReference, Dictionary<string, SearchItem> searchDictionary,
            Dictionary<string, string> searchTypeDictionary, string sort, int start, int limit, out int count)
        {
            // Start 0 with int.MaxValue returns every match. The count from this call is
            // overwritten below, so it reflects only the active rows that remain.
            List<AttractionCertificateCenter> filteredEntities = GetWithPaging(curretnInsp, isMain,
            centralizedMarkReference, searchDictionary, searchTypeDictionary, sort, 0, int.MaxValue, out count)
                .Where(x => x.IsActive)
                .ToList();

            count = filteredEntities.Count;

            return filteredEntities.Skip(start).Take(limit).ToList();
        }
    }
}
