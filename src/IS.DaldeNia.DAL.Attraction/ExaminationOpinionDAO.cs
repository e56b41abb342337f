/*
 * Gives ExaminationOpinion records the AbstractDAO data access, bound to the supplied unit of
 * work.
 */
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;

namespace IS.DaldeNia.DAL.Attraction
{
    public class ExaminationOpinionDAO : AbstractDAO<ExaminationOpinion>
    {
        public ExaminationOpinionDAO(UnitOfWorkBase context) : base(context) { }
    }
}
