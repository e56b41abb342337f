/*
 * Inspector with a three-part name and the inspectorate the inspector belongs to.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Инспектор.
    /// </summary>
    public partial class Inspector
    {
        public long Id { get; set; }
        public string Surname { get; set; }
        public string Firstname { get; set; }
        public string Middlename { get; set; }

        /// <summary>
        /// SaveWithDelegate sets the operation's Inspector by Find on the inspector id.
        /// </summary>
        public virtual Inspectorate Inspectorate { get; set; }
    }
}
