namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Аттракцион для передачи во внешние системы (представление vwAttractionExport).
    /// </summary>
    public partial class AttractionExportView
    {
        public long Attraction_Id { get; set; }
        public long UpdateTimestamp { get; set; }
    }
}
