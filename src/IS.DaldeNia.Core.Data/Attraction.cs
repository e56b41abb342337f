/*
 * Entity for one attraction. It holds its identity number, GRZ and SVR data, links to mark,
 * mark–factory pairing, certificate, lifetime unit type and inspectorate, and the set of technical
 * checkups. Each registration detail is kept both in parts and as a full string.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using System.Collections.Generic;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Объект аттракционной техники.
    /// </summary>
    public partial class Attraction
    {
        /// <summary>
        /// Starts with an empty HashSet, so checkups can be added to a new attraction without a
        /// null check.
        /// </summary>
        public Attraction()
        {
            this.AttractionTechnicalCheckup = new HashSet<AttractionTechnicalCheckup>();
        }

        public long Id { get; set; }
        public Nullable<long> AttractionIdentity { get; set; }
        public Nullable<System.DateTime> GrzIssueDate { get; set; }
        /// <summary>
        /// GrzNumber and GrzRegion sit beside the full Grz string; nothing in this class keeps the
        /// parts and the string consistent.
        /// </summary>
        public Nullable<int> GrzNumber { get; set; }
        public string GrzRegion { get; set; }
        public string Grz { get; set; }
        public Nullable<System.DateTime> SvrIssueDate { get; set; }
        /// <summary>
        /// The same split applies to SVR: number and serie beside the full Svr string.
        /// </summary>
        public Nullable<int> SvrNumber { get; set; }
        public string SvrSerie { get; set; }
        public string Svr { get; set; }
        public Nullable<System.DateTime> LastDateEdit { get; set; }

        public virtual AttractionMark AttractionMark { get; set; }
        /// <summary>
        /// Points to the mark–factory pairing and that pairing's certificate, not to a factory or
        /// certificate directly.
        /// </summary>
        public virtual AttractionMarkOriginFactory AttractionMarkOriginFactory { get; set; }
        public virtual AttractionMarkOriginFactoryCertificate AttractionMarkOriginFactoryCertificate { get; set; }
        public virtual DesignatedLifeTimeUnitType DesignatedLifeTimeUnitType { get; set; }
        public virtual Inspectorate Inspectorate { get; set; }
        public virtual ICollection<AttractionTechnicalCheckup> AttractionTechnicalCheckup { get; set; }
    }
}
