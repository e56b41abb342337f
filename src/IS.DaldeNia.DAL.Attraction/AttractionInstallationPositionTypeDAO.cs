/*
 * Binds the generic AbstractDAO to AttractionInstallationPositionType and hands it the given unit
 * of work; it adds no members.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionInstallationPositionTypeDAO : AbstractDAO<AttractionInstallationPositionType>
    {
        public AttractionInstallationPositionTypeDAO(UnitOfWorkBase context)
            : base(context)
        {
        }
    }
}
