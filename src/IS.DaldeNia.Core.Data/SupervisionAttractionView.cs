/*
 * Owner row of the supervision report. It holds names, tax and registration identifiers, addresses
 * and contacts as strings, and two nullable dates.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Строка отчёта о поднадзорных владельцах (функция fnReportAttractionSupervision).
    /// </summary>
    public partial class SupervisionAttractionView
    {
        public string OwnerName { get; set; }
        public string INN { get; set; }
        /// <summary>
        /// Names such as ogrn and addresperson are used exactly as spelled.
        /// </summary>
        public string ogrn { get; set; }
        public Nullable<System.DateTime> RegistrationDate { get; set; }
        public string RegistrationPlace { get; set; }
        public string addresperson { get; set; }
        public string FactualAdres { get; set; }
        public string Kpp { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Date of the last edit to the person, nullable like RegistrationDate.
        /// </summary>
        public Nullable<System.DateTime> LastDateEditPerson { get; set; }
        public string PersonGroupName { get; set; }
    }
}
