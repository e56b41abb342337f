/*
 * Examination with a nullable date, type and opinion; it belongs to one AttractionOperation, whose
 * Examination set holds it.
 */
namespace IS.DaldeNia.Core.Data
{
    using System;

    /// <summary>
    /// Экспертиза.
    /// </summary>
    public partial class Examination
    {
        public long Id { get; set; }
        public Nullable<System.DateTime> ExaminationDate { get; set; }

        public virtual ExaminationType ExaminationType { get; set; }
        public virtual ExaminationOpinion ExaminationOpinion { get; set; }
        public virtual AttractionOperation AttractionOperation { get; set; }
    }
}
