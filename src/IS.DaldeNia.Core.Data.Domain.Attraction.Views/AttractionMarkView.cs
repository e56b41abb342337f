/*
 * Flat mark row for lists, carrying related names as text and AttractionCount in place of
 * navigation objects.
 */
namespace IS.DaldeNia.Core.Data.Domain.Attraction.Views
{
    /// <summary>
    /// Торговая марка для списков (представление vwAttractionMark).
    /// </summary>
    public class AttractionMarkView
    {
        public long Id { get; set; }
        public string AttractionDocumentTypeText { get; set; }
        public string AttractionRiskGroupText { get; set; }
        public string DocumentNumber { get; set; }
        /// <summary>
        /// Here InspectorateCodeText is an int, whereas the AttractionMark entity exposes a string
        /// property of the same name.
        /// </summary>
        public int InspectorateCodeText { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
        public string Mark { get; set; }
        /// <summary>
        /// A plain int, so a mark with no attractions reads 0.
        /// </summary>
        public int AttractionCount { get; set; }
    }
}
