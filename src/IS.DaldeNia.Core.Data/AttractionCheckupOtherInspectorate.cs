/*
 * Operation subtype that inherits the common Operation members. It adds links to the checked mark,
 * mark–factory pairing and its certificate, installation position, tenant, supplier and checkup
 * result.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Операция проверки аттракциона инспектором другой инспекции.
    /// </summary>
    public partial class AttractionCheckupOtherInspectorate : Operation
    {
        /// <summary>
        /// These links mirror AttractionOperation's, but the checkup has no Attraction reference of
        /// its own.
        /// </summary>
        public virtual AttractionMark AttractionMark { get; set; }
        public virtual AttractionMarkOriginFactory AttractionMarkOriginFactory { get; set; }
        public virtual AttractionMarkOriginFactoryCertificate AttractionMarkOriginFactoryCertificate { get; set; }
        public virtual AttractionInstallationPosition AttractionInstallationPosition { get; set; }
        public virtual Tenant Tenant { get; set; }
        public virtual AttractionCheckupResult AttractionCheckupResult { get; set; }
        public virtual AttractionSupplier AttractionSupplier { get; set; }
    }
}
