/*
 * Suspension of an attraction's registration, with a date, the inspector, and the renewal
 * operation once there is one.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Приостановление регистрации.
    /// </summary>
    public partial class AttractionSuspension
    {
        public long Id { get; set; }
        public Nullable<long> Attraction_Id { get; set; }
        /// <summary>
        /// The renewal operation id is nullable, so a suspension can exist with no renewal
        /// recorded.
        /// </summary>
        public Nullable<long> AttractionRenewalOperation_Id { get; set; }
        public Nullable<System.DateTime> DateSuspension { get; set; }

        public virtual AttractionOperation AttractionRenewalOperation { get; set; }
        public virtual Inspector Inspector { get; set; }
    }
}
