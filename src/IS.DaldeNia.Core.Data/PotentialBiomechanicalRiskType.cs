namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Вид потенциального биомеханического риска.
    /// </summary>
    public partial class PotentialBiomechanicalRiskType
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
    }
}
