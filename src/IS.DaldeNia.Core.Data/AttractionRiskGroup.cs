/*
 * Risk group whose Name is what AttractionMark.AttractionRiskGroupText returns.
 */
namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Группа риска.
    /// </summary>
    public partial class AttractionRiskGroup
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
