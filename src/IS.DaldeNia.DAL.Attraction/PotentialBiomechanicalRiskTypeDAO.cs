/*
 * Looks up PotentialBiomechanicalRiskType records: all of them ordered by Code, or the first match
 * by Id, by Code or by Title.
 */
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
namespace IS.DaldeNia.DAL.Attraction
{
    public class PotentialBiomechanicalRiskTypeDAO : AbstractDAO<PotentialBiomechanicalRiskType>
    {
        public PotentialBiomechanicalRiskTypeDAO(UnitOfWorkBase context) : base(context) { }


        public override List<PotentialBiomechanicalRiskType> GetAll()
        {
            return DbSetView.OrderBy(x => x.Code).ToList();
        }

        public PotentialBiomechanicalRiskType GetById(long? id)
        {
            // FirstOrDefault returns null when nothing matches, and the same holds for GetByCode
            // and GetByTitle.
            return DbSet.FirstOrDefault(e => e.Id == id);
        }

        public PotentialBiomechanicalRiskType GetByCode(string name)
        {
            // The argument is compared with Code, not with Title, using Equals on the whole value.
            return DbSet.FirstOrDefault(x => x.Code.Equals(name));
        }

        public PotentialBiomechanicalRiskType GetByTitle(string title)
        {
            return DbSet.FirstOrDefault(x => x.Title.Equals(title));
        }
    }
}
