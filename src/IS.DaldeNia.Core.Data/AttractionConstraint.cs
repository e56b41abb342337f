/*
 * Constraint placed on an attraction with a reason, type and inspectorate, plus the removals
 * recorded against it.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Ограничение (запрет регистрационных действий).
    /// </summary>
    public partial class AttractionConstraint
    {
        /// <summary>
        /// Initialises the removal set empty, so a new constraint has a usable collection.
        /// </summary>
        public AttractionConstraint()
        {
            this.AttractionConstraintRemoval = new HashSet<AttractionConstraintRemoval>();
        }

        public long Id { get; set; }
        public string ConstraintReason { get; set; }

        /// <summary>
        /// Инспекция текущего пользователя (не хранится в БД).
        /// </summary>
        [NotMapped]
        public Nullable<long> CurrentInspectorate_Id { get; set; }

        /// <summary>
        /// The constrained attraction; its type comes from CarConstraintType.
        /// </summary>
        public virtual Attraction Attraction { get; set; }
        public virtual CarConstraintType CarConstraintType { get; set; }
        public virtual Inspectorate Inspectorate { get; set; }
        /// <summary>
        /// A constraint can collect several removal records.
        /// </summary>
        public virtual ICollection<AttractionConstraintRemoval> AttractionConstraintRemoval { get; set; }
    }
}
