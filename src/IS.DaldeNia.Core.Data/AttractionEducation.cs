/*
 * Links one employee to a qualification and an institution under a certificate number; it is the
 * item type of AttractionPersonal.AttractionEducation.
 */
namespace IS.DaldeNia.Core.Data
{
    /// <summary>
    /// Образование сотрудника по специальности.
    /// </summary>
    public partial class AttractionEducation
    {
        public long Id { get; set; }
        public string CertificateNumber { get; set; }

        public virtual Qualification Qualification { get; set; }
        public virtual Institution Institution { get; set; }
        public virtual AttractionPersonal AttractionPersonal { get; set; }
    }
}
