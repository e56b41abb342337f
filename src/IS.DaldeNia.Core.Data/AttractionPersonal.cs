/*
 * Employee tied to a Person and an inspectorate, with a set of education records.
 */
namespace IS.DaldeNia.Core.Data
{
    using System.Collections.Generic;
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Сотрудник.
    /// </summary>
    public partial class AttractionPersonal
    {
        /// <summary>
        /// Starts with an empty education set for each new employee.
        /// </summary>
        public AttractionPersonal()
        {
            this.AttractionEducation = new HashSet<AttractionEducation>();
        }

        public long Id { get; set; }
        public string Name { get; set; }

        public virtual Person Person { get; set; }
        public virtual Inspectorate Inspectorate { get; set; }
        public virtual ICollection<AttractionEducation> AttractionEducation { get; set; }
    }
}
