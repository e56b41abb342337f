/*
 * Qualification with an active flag and owning inspectorate, referred to by AttractionEducation.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Квалификация.
    /// </summary>
    public partial class Qualification
    {
        public long Id { get; set; }
        public bool IsActive { get; set; }

        public virtual Inspectorate Inspectorate { get; set; }
    }
}
