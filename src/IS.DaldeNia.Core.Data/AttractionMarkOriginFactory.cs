/*
 * Pairs one mark with one origin factory, flags the default pairing and holds the certificates
 * issued for the pair.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Связь торговой марки с заводом-изготовителем.
    /// </summary>
    public partial class AttractionMarkOriginFactory
    {
        public AttractionMarkOriginFactory()
        {
            // Starts with an empty certificate set for each new pairing.
            this.AttractionMarkOriginFactoryCertificate = new HashSet<AttractionMarkOriginFactoryCertificate>();
        }

        public long Id { get; set; }
        /// <summary>
        /// Nothing in this class stops several pairings of one mark from all having IsDefault set.
        /// </summary>
        public bool IsDefault { get; set; }
        public Nullable<long> AttractionMark_Id { get; set; }

        public virtual AttractionMark AttractionMark { get; set; }
        public virtual AttractionOriginFactory AttractionOriginFactory { get; set; }
        public virtual ICollection<AttractionMarkOriginFactoryCertificate> AttractionMarkOriginFactoryCertificate { get; set; }
    }
}
