/*
 * Flat installation position row with the inspectorate code as an int.
 */
namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Место установки (представление vwAttractionInstallationPosition).
    /// </summary>
    public partial class AttractionInstallationPositionView
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public int InspectorateCode { get; set; }
        public bool IsActive { get; set; }
    }
}
