/*
 * Removal of a constraint, holding both a raw inspectorate id and the Inspectorate navigation.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Снятие ограничения.
    /// </summary>
    public partial class AttractionConstraintRemoval
    {
        public long Id { get; set; }
        public Nullable<long> Inspectorate_Id { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
