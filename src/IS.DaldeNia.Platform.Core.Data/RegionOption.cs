/*
 * Region setting with a text value, stored under a fixed Id chosen by the application.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Настройка региона.
    /// </summary>
    public partial class RegionOption
    {
        public long Id { get; set; }
        public string ValueData { get; set; }
    }
}
