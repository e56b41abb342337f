/*
 * Binds the generic AbstractDAO to AttractionRiskGroup and hands it the given unit of work.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionRiskGroupDAO : AbstractDAO<AttractionRiskGroup>
    {
        public AttractionRiskGroupDAO(UnitOfWorkBase context)
            : base(context)
        {
        }
    }
}
