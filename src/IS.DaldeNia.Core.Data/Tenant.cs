/*
 * Tenant with a name, active flag and owning inspectorate, linked from registration and checkup
 * operations.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Арендатор.
    /// </summary>
    public partial class Tenant
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
