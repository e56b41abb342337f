/*
 * Makes AbstractOperationDAO usable for the base Operation type, so Save and the generic members
 * work on operations of any kind.
 */
namespace IS.DaldeNia.DAL.Operation
{
    using IS.DaldeNia.Platform.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    /// <summary>
    /// Операции любого вида.
    /// </summary>
    public class OperationDAO : AbstractOperationDAO<Operation>
    {
        public OperationDAO(UnitOfWorkBase context)
            : base(context)
        {
        }
    }
}
