/*
 * A web-layer subclass of AttractionInstallationPositionDAO that only passes the unit of work to
 * its base constructor.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionInstallationPositionWebDAO : AttractionInstallationPositionDAO
    {
        public AttractionInstallationPositionWebDAO(UnitOfWork context) : base(context)
        {
        }
    }
}
