namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Место установки (представление vwAttractionInstallationPosition).
    /// </summary>
    public partial class AttractionInstallationPositionView
    {
        public int InspectorateCode { get; set; }
        public bool IsActive { get; set; }
    }
}
