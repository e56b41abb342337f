/*
 * Educational-institution entity with a key, an active flag and an inspectorate link.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Учебное заведение.
    /// </summary>
    public partial class Institution
    {
        public long Id { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Virtual, so EF6 proxies can lazy-load it when lazy loading is on.
        /// </summary>
        public virtual Inspectorate Inspectorate { get; set; }
    }
}
