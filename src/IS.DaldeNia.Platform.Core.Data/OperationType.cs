/*
 * Operation type whose Id is assigned by the application, not by the database.
 */
namespace IS.DaldeNia.Platform.Core.Data
{
    /// <summary>
    /// Тип операции.
    /// </summary>
    public partial class OperationType
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
