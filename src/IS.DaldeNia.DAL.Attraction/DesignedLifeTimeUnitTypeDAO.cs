/*
 * Binds the generic AbstractDAO to the DesignatedLifeTimeUnitType entity and hands it the given
 * unit of work. The class adds no queries of its own.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Core.Data.Infrastructure.ParamQuery.Attraction;
using System.Data.Entity;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;
using Infrastructure = System.Data.Entity.Infrastructure;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.DAL.Attraction
{
    public class DesignedLifeTimeUnitTypeDAO : AbstractDAO<DesignatedLifeTimeUnitType>
    {
        public DesignedLifeTimeUnitTypeDAO(UnitOfWorkBase context)
            : base(context)
        {
        }
    }
}
