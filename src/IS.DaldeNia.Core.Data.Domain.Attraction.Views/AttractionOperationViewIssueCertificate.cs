/*
 * One row of an attraction's operation history, with mark, type, subtype, GRZ, SVR, inspectorate,
 * person and placement flattened to strings.
 */
namespace IS.DaldeNia.Core.Data.Domain.Attraction.Views
{
    using System;

    /// <summary>
    /// Строка истории операций по аттракциону.
    /// </summary>
    public class AttractionOperationViewIssueCertificate
    {
        public long Id { get; set; }
        /// <summary>
        /// Nullable, unlike the row's own non-nullable Id.
        /// </summary>
        public Nullable<long> AttractionOperation_Id { get; set; }
        public string AttractionMarkName { get; set; }
        public string AttractionType { get; set; }
        public string AttractionSubType { get; set; }
        /// <summary>
        /// GRZ and SVR arrive as ready-made strings, not as the number and serie parts that
        /// Attraction stores separately.
        /// </summary>
        public string AttractionGrz { get; set; }
        public string AttractionSvr { get; set; }
        public string InspectorateName { get; set; }
        /// <summary>
        /// The operation type appears twice, as this id and as the name in OperationTypeName.
        /// </summary>
        public long OperationType_Id { get; set; }
        public string OperationTypeName { get; set; }
        public string PersonName { get; set; }
        public string Placement { get; set; }
        public DateTime OperationDate { get; set; }
        public string CustomSvrSerieNumber { get; set; }
    }
}
