/*
 * Joins one certificate to one mark–factory pairing.
 */
namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Сертификат марки завода-изготовителя.
    /// </summary>
    public partial class AttractionMarkOriginFactoryCertificate
    {
        public long Id { get; set; }

        public virtual AttractionCertificate AttractionCertificate { get; set; }
        public virtual AttractionMarkOriginFactory AttractionMarkOriginFactory { get; set; }
    }
}
