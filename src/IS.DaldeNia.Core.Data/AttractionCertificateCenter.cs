/*
 * Certificate center with a name, an active flag and an owning inspectorate.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Центр сертификации.
    /// </summary>
    public partial class AttractionCertificateCenter
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
