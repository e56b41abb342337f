/*
 * Place where an attraction is installed, with a name, address, active flag and owning
 * inspectorate.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Место установки аттракциона.
    /// </summary>
    public partial class AttractionInstallationPosition
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// The type is held only as an id, with no navigation object.
        /// </summary>
        public Nullable<long> AttractionInstallationPositionType_Id { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
