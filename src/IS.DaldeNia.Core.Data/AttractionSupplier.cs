/*
 * Supplier with a name, active flag and owning inspectorate.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Поставщик.
    /// </summary>
    public partial class AttractionSupplier
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
