/*
 * Looks up a deregistration reason by its exact name.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System.Linq;
    using Core.Data;
    using Platform.DAL.Common;

    /// <summary>
    /// Причина снятия с учета.
    /// </summary>
    public class AttractionDeregistrationReasonDAO : AbstractDAO<AttractionDeregistrationReason>
    {
        public AttractionDeregistrationReasonDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// FirstOrDefault returns null when no reason has this name, and the first match, in no set
        /// order, when several do.
        /// </summary>
        public AttractionDeregistrationReason GetByName(string name)
        {
            return
                DbSet.FirstOrDefault(x => x.Name.Equals(name));
        }
    }
}
