/*
 * Registration or change operation for an attraction, derived from Operation. It links the
 * attraction with its owner, installation position, supplier, tenant, country and biomechanical
 * risk type. Operations form a chain through Parent and Child, and each one keeps its
 * examinations. The operation's inspectorate is not stored; it is read through Inspector.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using System.Collections.Generic;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Операция регистрации аттракциона и изменения регистрационных данных.
    /// </summary>
    public partial class AttractionOperation : Operation
    {
        /// <summary>
        /// Both sets start empty, so examinations and child operations can be added to a new
        /// operation at once.
        /// </summary>
        public AttractionOperation()
        {
            this.Examination = new HashSet<Examination>();
            this.Child = new HashSet<AttractionOperation>();
        }

        /// <summary>
        /// Raw id beside the Attraction navigation; the example program sets only the navigation.
        /// </summary>
        public Nullable<long> Attraction_Id { get; set; }
        public Nullable<long> PotentialBiomechanicalRisk_Id { get; set; }
        public string WorkNumber { get; set; }
        public string CustomSvrSerieNumber { get; set; }
        /// <summary>
        /// The GRZ and SVR as plain strings on the operation, apart from the parts stored on
        /// Attraction.
        /// </summary>
        public string AttractionGrz { get; set; }
        public string AttractionSvr { get; set; }
        public bool IsTempRegistration { get; set; }
        /// <summary>
        /// Nullable end of registration; the example program sets it to one year after the
        /// operation date.
        /// </summary>
        public Nullable<System.DateTime> DateEndRegistration { get; set; }
        public Nullable<System.DateTime> DateEndPlacement { get; set; }

        public virtual Attraction Attraction { get; set; }
        public virtual AttractionOwner AttractionOwner { get; set; }
        public virtual AttractionInstallationPosition AttractionInstallationPosition { get; set; }
        public virtual AttractionSupplier AttractionSupplier { get; set; }
        public virtual Tenant Tenant { get; set; }
        public virtual ManufacturerCountry ManufacturerCountry { get; set; }
        public virtual PotentialBiomechanicalRiskType PotentialBiomechanicalRiskType { get; set; }
        /// <summary>
        /// Parent and Child link operations into a chain over one another.
        /// </summary>
        public virtual AttractionOperation Parent { get; set; }
        public virtual ICollection<Examination> Examination { get; set; }
        public virtual ICollection<AttractionOperation> Child { get; set; }

        /// <summary>
        /// Инспекция инспектора, проводившего операцию.
        /// </summary>
        public Nullable<long> Inspectorate_Id
        {
            // Null if there is no Inspector or the inspector has no Inspectorate, and otherwise
            // that inspectorate's Id. There is no setter.
            get { return Inspector?.Inspectorate?.Id; }
        }
    }
}
