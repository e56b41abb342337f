/*
 * Mark entity linked to a group, risk group, document type, inspectorate and its factory pairings.
 * Three read-only properties turn related objects into text.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;
    using System.Collections.Generic;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Торговая марка.
    /// </summary>
    public partial class AttractionMark
    {
        /// <summary>
        /// Starts with an empty pairing set, so factories can be linked to a new mark without a
        /// null check.
        /// </summary>
        public AttractionMark()
        {
            this.AttractionMarkOriginFactory = new HashSet<AttractionMarkOriginFactory>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
        public string DocumentNumber { get; set; }
        public bool IsActive { get; set; }
        public Nullable<long> Inspectorate_Id { get; set; }

        public virtual AttractionMarkGroup AttractionMarkGroup { get; set; }
        public virtual AttractionRiskGroup AttractionRiskGroup { get; set; }
        public virtual AttractionDocumentType AttractionDocumentType { get; set; }
        public virtual Inspectorate Inspectorate { get; set; }
        public virtual ICollection<AttractionMarkOriginFactory> AttractionMarkOriginFactory { get; set; }

        /// <summary>
        /// Returns null when AttractionDocumentType is null, and otherwise its Name.
        /// </summary>
        public string AttractionDocumentTypeText
        {
            get { return AttractionDocumentType?.Name; }
        }

        public string AttractionRiskGroupText
        {
            get { return AttractionRiskGroup?.Name; }
        }

        /// <summary>
        /// Null when Inspectorate is null; otherwise the code as a string, so an inspectorate with
        /// Code 7 gives "7".
        /// </summary>
        public string InspectorateCodeText
        {
            get { return Inspectorate?.Code.ToString(); }
        }
    }
}
