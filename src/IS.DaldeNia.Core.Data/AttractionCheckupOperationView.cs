/*
 * Flat checkup row in which every field is nullable.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Операция проверки аттракциона со спец. документом (представление vwAttractionCheckupOperation).
    /// </summary>
    public partial class AttractionCheckupOperationView
    {
        public Nullable<long> PersonNumber { get; set; }
        public Nullable<long> Attraction_Id { get; set; }
        public string RegistrationCertificateNumber { get; set; }
        /// <summary>
        /// Serie and Number are kept as separate parts, beside the RegistrationCertificateNumber
        /// string.
        /// </summary>
        public string Serie { get; set; }
        public Nullable<int> Number { get; set; }
        public Nullable<System.DateTime> CheckupDate { get; set; }
    }
}
