namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Аттракцион на карте (функция fnGetAttractionMap).
    /// </summary>
    public partial class AttractionMapView
    {
    }
}
