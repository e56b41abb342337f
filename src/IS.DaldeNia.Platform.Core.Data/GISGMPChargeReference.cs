namespace IS.DaldeNia.Platform.Core.Data
{
    using System;

    /// <summary>
    /// Связь операции с начислением ГИС ГМП.
    /// </summary>
    public partial class GISGMPChargeReference
    {
        public long Id { get; set; }
        public Nullable<long> Charge_Id { get; set; }
        public Nullable<long> PaymentDocument_Id { get; set; }

        public virtual Operation Operation { get; set; }
    }
}
