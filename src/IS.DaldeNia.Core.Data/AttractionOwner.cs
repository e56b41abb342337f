/*
 * Attraction owner with an active flag and owning inspectorate.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Владелец аттракциона.
    /// </summary>
    public partial class AttractionOwner
    {
        public long Id { get; set; }
        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
