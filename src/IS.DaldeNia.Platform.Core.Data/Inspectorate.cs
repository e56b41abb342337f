/*
 * Inspectorate with database id, numeric code and name; a Code of 0 makes AbstractRegisterDAO.Get
 * read all inspectorates.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Инспекция.
    /// </summary>
    public partial class Inspectorate
    {
        public long Id { get; set; }
        public int Code { get; set; }
        public string Name { get; set; }
    }
}
