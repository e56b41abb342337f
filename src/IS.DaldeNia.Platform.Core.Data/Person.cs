/*
 * Person checked by inspectors; SaveWithDelegate looks a person up by Number, not by the database
 * Id.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Проверяемое лицо (владелец).
    /// </summary>
    public partial class Person
    {
        public long Id { get; set; }
        /// <summary>
        /// If no person has the given Number, SaveWithDelegate sets errorMessage and saves nothing.
        /// </summary>
        public long Number { get; set; }
        public int Version { get; set; }
        public string Name { get; set; }
        public string InitialsName { get; set; }
        public string Address { get; set; }
    }
}
