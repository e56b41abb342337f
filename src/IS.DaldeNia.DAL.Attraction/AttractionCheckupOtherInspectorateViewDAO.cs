/*
 * Reads the rows of the vwAttractionCheckupOtherInspectorate view for one person number, mapping
 * each row to AttractionCheckupOtherInspectorateView through the shared unit of work.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionCheckupOtherInspectorateViewDAO : AbstractDAO<AttractionCheckupOtherInspectorateView>
    {
        public AttractionCheckupOtherInspectorateViewDAO(UnitOfWorkBase context) : base(context)
        {
        }

        public List<AttractionCheckupOtherInspectorateView> Get(long personNumber)
        {
            // personNumber is passed as the argument for the {0} placeholder, and the rows are
            // materialised into a list at once.
            return _unitOfWork.ExecuteQuery<AttractionCheckupOtherInspectorateView>("SELECT * FROM vwAttractionCheckupOtherInspectorate WHERE PersonNumber = {0}", personNumber).ToList();
        }
    }
}
