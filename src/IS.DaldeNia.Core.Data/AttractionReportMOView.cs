namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Строка отчёта по инспекциям.
    /// </summary>
    public partial class AttractionReportMOView
    {
        public Nullable<long> insp_Inspectorate_Id { get; set; }
        public int TotalCount { get; set; }
    }
}
