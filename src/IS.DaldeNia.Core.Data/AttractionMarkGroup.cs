/*
 * Mark group that forms a tree by pointing to its parent and collecting its children.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Группа торговых марок.
    /// </summary>
    public partial class AttractionMarkGroup
    {
        /// <summary>
        /// Starts with an empty child set, so children can be added to a new group directly.
        /// </summary>
        public AttractionMarkGroup()
        {
            this.ChildAttractionMarkGroup = new HashSet<AttractionMarkGroup>();
        }

        public long Id { get; set; }
        /// <summary>
        /// ParentId sits beside the ParentAttractionMarkGroup object. The example program sets only
        /// the object.
        /// </summary>
        public Nullable<long> ParentId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Not derived from the parent here; callers set it, for example 0 on a top group and 1 on
        /// its child.
        /// </summary>
        public Nullable<int> GroupLevel { get; set; }
        public bool IsNew { get; set; }
        public Nullable<bool> IsForMoscow { get; set; }

        public virtual AttractionMarkGroup ParentAttractionMarkGroup { get; set; }
        public virtual ICollection<AttractionMarkGroup> ChildAttractionMarkGroup { get; set; }
    }
}
