/*
 * Reference entity keyed by Id, its only property declared here.
 */
namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Страна-изготовитель.
    /// </summary>
    public partial class ManufacturerCountry
    {
        public long Id { get; set; }
    }
}
