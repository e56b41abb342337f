/*
 * Gives AttractionCheckupResult records the AbstractDAO data access, bound to the supplied unit of
 * work, with nothing added.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class AttractionCheckupResultDAO : AbstractDAO<AttractionCheckupResult>
    {
        public AttractionCheckupResultDAO(UnitOfWorkBase context) : base(context) { }
    }
}
