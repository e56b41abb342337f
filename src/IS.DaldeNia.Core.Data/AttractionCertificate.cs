/*
 * Certificate of conformity issued by a certificate center for an origin factory, with an active
 * flag and an optional end date.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Сертификат соответствия.
    /// </summary>
    public partial class AttractionCertificate
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Nullable, so a certificate can have no end date.
        /// </summary>
        public Nullable<System.DateTime> EndDate { get; set; }
        /// <summary>
        /// Holds a raw Inspectorate_Id beside the Inspectorate navigation; the class itself does
        /// not link the two.
        /// </summary>
        public Nullable<long> Inspectorate_Id { get; set; }

        public virtual AttractionCertificateCenter AttractionCertificateCenter { get; set; }
        public virtual AttractionOriginFactory AttractionOriginFactory { get; set; }
        public virtual Inspectorate Inspectorate { get; set; }
    }
}
