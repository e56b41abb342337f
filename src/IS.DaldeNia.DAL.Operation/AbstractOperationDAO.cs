namespace IS.DaldeNia.DAL.Operation
{
    using System.Data.Entity;
    using System.Linq;
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.Platform.Common.Delegates;
    using IS.DaldeNia.Platform.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    /// <summary>
    /// Базовый объект доступа к данным операции.
    /// </summary>
    public abstract class AbstractOperationDAO<T> : AbstractDAO<T> where T : Operation
    {
        protected AbstractOperationDAO(UnitOfWorkBase context)
            : base(context)
        {
        }

        public virtual void Save(T operation, long inspector_Id, bool isEdit, out string errorMessage, long personNumber,
            long? paymentDocument_Id, long? charge_Id, long? oldCharge_Id, bool isTrackerEnabled = true)
        {
            SaveWithDelegate(operation, inspector_Id, isEdit, out errorMessage, personNumber, paymentDocument_Id, charge_Id,
                oldCharge_Id, null, isTrackerEnabled);
        }

        /// <summary>
        /// Сохранить операцию: новую добавить, изменённую обновить, проставить инспектора и лицо с номером personNumber,
        /// привести связь с начислением ГИС ГМП к charge_Id, вызвать handler и сохранить изменения.
        /// </summary>
        /// <param name="errorMessage">Пусто, если операция сохранена, иначе причина отказа.</param>
        protected void SaveWithDelegate(T operation, long inspector_Id, bool isEdit, out string errorMessage, long personNumber,
            long? paymentDocument_Id, long? charge_Id, long? oldCharge_Id, SimpleEventHandler handler, bool isTrackerEnabled)
        {
            errorMessage = string.Empty;

            var person = _unitOfWork.DbSet<Person>().FirstOrDefault(x => x.Number == personNumber);
            if (person == null)
            {
                errorMessage = "Не найдено лицо с номером " + personNumber + ".";
                return;
            }

            operation.Person = person;
            operation.Person_Id = person.Id;
            operation.Inspector = _unitOfWork.DbSet<Inspector>().Find(inspector_Id);

            if (!isEdit)
                DbSet.Add(operation);
            else if (_unitOfWork.Entry(operation).State == EntityState.Detached)
                _unitOfWork.Entry(operation).State = EntityState.Modified;

            var references = _unitOfWork.DbSet<GISGMPChargeReference>();
            if (oldCharge_Id.HasValue && oldCharge_Id != charge_Id)
                references.RemoveRange(references.Where(x => x.Operation.Id == operation.Id && x.Charge_Id == oldCharge_Id));
            if (charge_Id.HasValue && !references.Any(x => x.Operation.Id == operation.Id && x.Charge_Id == charge_Id))
                references.Add(new GISGMPChargeReference { Operation = operation, Charge_Id = charge_Id, PaymentDocument_Id = paymentDocument_Id });

            handler?.Invoke();
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Удалить связи операции с начислениями ГИС ГМП (сохраняются вместе с удалением операции).
        /// </summary>
        protected void DeleteGISGMPChargeReference(long operation_Id)
        {
            var references = _unitOfWork.DbSet<GISGMPChargeReference>();
            references.RemoveRange(references.Where(x => x.Operation.Id == operation_Id));
        }

        /// <summary>
        /// Действующая (последняя по дате) операция регистрации или изменения по аттракциону.
        /// </summary>
        protected T GetActiveOperation(Attraction attraction)
        {
            Operation operation = _unitOfWork.DbSet<AttractionOperation>()
                .Where(x => x.Attraction.Id == attraction.Id)
                .OrderByDescending(x => x.OperationDate)
                .ThenByDescending(x => x.Id)
                .FirstOrDefault();
            return (T)operation;
        }
    }
}
