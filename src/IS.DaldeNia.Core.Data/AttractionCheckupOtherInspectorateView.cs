namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Проверка аттракциона другой инспекцией (представление vwAttractionCheckupOtherInspectorate).
    /// </summary>
    public partial class AttractionCheckupOtherInspectorateView
    {
        public Nullable<long> PersonNumber { get; set; }
        public string AttractionName { get; set; }
    }
}
