/*
 * Loads one operation's paid actions into the context so they are available through the tracked
 * operation.
 */
namespace IS.DaldeNia.DAL.Operation
{
    using System.Data.Entity;
    using System.Linq;
    using IS.DaldeNia.Platform.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    public class PaidActionDAO : AbstractDAO<PaidAction>
    {
        public PaidActionDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        /// <summary>
        /// Загрузить в контекст платные действия операции.
        /// </summary>
        public void Load(long operation_Id)
        {
            // The query goes through Operation because PaidAction's Operation_Id is a hidden
            // column. An unknown operation_Id loads no rows and raises no error.
            _unitOfWork.DbSet<Operation>()
                .Where(x => x.Id == operation_Id)
                .SelectMany(x => x.PaidAction)
                .Load();
        }
    }
}
