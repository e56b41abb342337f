/*
 * Technical checkup with a start date and an end date; Attraction.AttractionTechnicalCheckup holds
 * these.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Техническое освидетельствование.
    /// </summary>
    public partial class AttractionTechnicalCheckup
    {
        public long Id { get; set; }
        public Nullable<long> Attraction_Id { get; set; }
        public Nullable<System.DateTime> CheckupDate { get; set; }
        /// <summary>
        /// Both dates are nullable and nothing here orders them.
        /// </summary>
        public Nullable<System.DateTime> EndCheckupDate { get; set; }

        public virtual Inspector Inspector { get; set; }
    }
}
