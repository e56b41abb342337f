/*
 * Flat register row for one attraction. It combines ids, owner, flags and text such as the issued
 * GRZ and DRAT, and key dates. All dates are nullable, while the flags are plain bools that
 * default to false.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Строка реестра аттракционов (представление vwAttraction).
    /// </summary>
    public partial class AttractionView
    {
        /// <summary>
        /// The row's own Id is separate from Attraction_Id and Operation_Id.
        /// </summary>
        public long Id { get; set; }
        public long Attraction_Id { get; set; }
        public Nullable<long> AttractionIdentity { get; set; }
        public long Operation_Id { get; set; }
        public Nullable<long> PersonNumber { get; set; }
        public string PersonName { get; set; }
        public bool IsTempRegistration { get; set; }
        /// <summary>
        /// IsArchive, IsSuspended and IsChecked are independent bools; the row does not derive one
        /// from another.
        /// </summary>
        public bool IsArchive { get; set; }
        public Nullable<long> Inspectorate_Id { get; set; }
        public bool IsSuspended { get; set; }
        public Nullable<System.DateTime> DateEndRegistration { get; set; }
        public Nullable<System.DateTime> DateEndPlacement { get; set; }
        /// <summary>
        /// IssuedGRZ and IssuedDrat are ready-made strings for display.
        /// </summary>
        public string IssuedGRZ { get; set; }
        public string IssuedDrat { get; set; }
        /// <summary>
        /// A string here, not the AttractionMark entity.
        /// </summary>
        public string AttractionMark { get; set; }
        public string WorkNumber { get; set; }
        public string AttractionSvr { get; set; }
        public Nullable<System.DateTime> OperationDate { get; set; }
        public Nullable<System.DateTime> TechnicalEndCheckupDate { get; set; }
        public Nullable<System.DateTime> CurrentCertificateEndDate { get; set; }
        public Nullable<System.DateTime> DateSuspension { get; set; }
        /// <summary>
        /// RegistrationDate, DeregistrationDate, DateEndRegistration and DateSuspension are kept as
        /// separate nullable dates.
        /// </summary>
        public Nullable<System.DateTime> RegistrationDate { get; set; }
        public Nullable<System.DateTime> DeregistrationDate { get; set; }
        public bool IsChecked { get; set; }
    }
}
