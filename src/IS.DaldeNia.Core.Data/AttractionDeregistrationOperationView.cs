/*
 * Flat deregistration report row. The person is given by number, version and id along with name
 * and address, and the inspectorate by name, code and id.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Строка отчёта по снятию с учёта.
    /// </summary>
    public partial class AttractionDeregistrationOperationView
    {
        public long Id { get; set; }
        public Nullable<long> Attraction_Id { get; set; }
        public string DeregistrationReason { get; set; }
        public Nullable<System.DateTime> OperationDate { get; set; }
        public Nullable<long> PersonNumber { get; set; }
        /// <summary>
        /// The version sits beside PersonNumber and Person_Id, so one person number can show up
        /// with different versions.
        /// </summary>
        public Nullable<int> PersonVersion { get; set; }
        public Nullable<long> Person_Id { get; set; }
        public string PersonName { get; set; }
        public string PersonAddress { get; set; }
        public string InspectorName { get; set; }
        public string Inspectorate { get; set; }
        public Nullable<int> InspectorateCode { get; set; }
        public Nullable<long> Inspectorate_Id { get; set; }
    }
}
