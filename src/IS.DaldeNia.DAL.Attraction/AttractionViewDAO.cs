/*
 * Reads attraction-equipment records for registers, reports and searches, mostly from the
 * vwAttraction view and a few table-valued functions. Every read goes through
 * _unitOfWork.ExecuteQuery, with positional {n} placeholders bound from the values that follow the
 * SQL text. GetQueryAttractionView and GetAttractionByGrzOrWorkNumberOrSvrQuery build their WHERE
 * clauses from optional filter objects (ParamsForQuery, ParamsForQueryFindAttraction). They number
 * each placeholder in the order its value is added, so the returned text and its parameter array
 * must be passed on together. Deletion is handed to AttractionOperationDAO, which shares the same
 * unit of work.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.DAL.Attraction.Infrastructure;
    using IS.DaldeNia.DAL.Common;
    using IS.DaldeNia.Platform.Common;
    using IS.DaldeNia.Platform.Core.Data.Consts;
    using IS.DaldeNia.Platform.DAL.Common;

    /// <summary>
    /// Лобавлен добавлен функционал для удаления информации об объекте Аттракционов
    /// </summary>
    public class AttractionViewDAO : AbstractRegisterDAO<AttractionView>, IAttractionViewDAO
    {        
        public AttractionViewDAO(UnitOfWorkBase context)
            : base(context)
        { }

        /// <summary>
        /// Наименование отчёта выгрузки информации об объекте аттракционной техники
        /// </summary>
        protected override string registerName
        {
            get { return LogReportConsts.RegisterAttraction; }
        }

        /// <summary>
        /// Наименование представления для получения данных
        /// </summary>
        protected override string viewName
        {
            get { return "vwAttraction"; }
        }

        /// <summary>
        /// Наименование столбца для сортировки записей при первоначальной загрузке списка
        /// </summary>
        protected override string orderBy
        {
            get { return "RegistrationDate"; }
        }

        /// <summary>
        /// Удалить объект и сохранить изменения
        /// </summary>
        public override void DeleteAndCommit(long id)
        {
            // The delete is done by a new AttractionOperationDAO built on this DAO's unit of work,
            // using the same id. This class issues no delete statement of its own.
            new AttractionOperationDAO(this._unitOfWork).DeleteAndCommit(id);
        }

        /// <summary>
        /// Метод возвращает объект аттракционной техники по Id операции регистрации объекта
        /// </summary>
        /// <param name="registrationOperation_Id">Идентификатор записи в представлении</param>
        /// <returns>вернет найденный объект аттракционной техники</returns>
        public AttractionView GetByRegistrationOperation_Id(long registrationOperation_Id)
        {
            // FirstOrDefault returns null when no row has this Operation_Id, and an arbitrary
            // first row if several do.
            return _unitOfWork.ExecuteQuery<AttractionView>
                ("SELECT * FROM vwAttraction WHERE Operation_Id = {0}", registrationOperation_Id).
                FirstOrDefault();
        }

        /// <summary>
        /// Метод возвращает список объектов аттракционной техники
        /// </summary>
        /// <param name="personNumber">Регистрационный номер проверяемого лица</param>
        /// <param name="isArchive">Отображаются только действующие (false) или архивные(true) записи</param>
        /// <param name="selectedIds">Список выбранных идентификаторов объектов АТ</param>
        /// <returns>Список объектов аттракционной техники</returns>
        public List<AttractionView> Get(long personNumber, bool isArchive, List<long> selectedIds = null)
        {
            // {0} binds personNumber and {1} binds isArchive. Temporary registrations are excluded
            // here; GetTempRegistration serves them.
            var query = @"SELECT * FROM vwAttraction WHERE PersonNumber = {0} AND IsTempRegistration = 0 AND IsArchive = {1}";
            // A null selection and an empty selection behave the same and run the plain query.
            if (selectedIds == null || selectedIds.Count == 0)
                return _unitOfWork.ExecuteQuery<AttractionView>(query, personNumber, isArchive).ToList();

            // The base query is wrapped as a derived table and an IsChecked bit column is
            // prepended. It is 1 for rows whose Id is in the selection, so for ids 5 and 9 the
            // CASE reads Id IN (5,9). No rows are removed by it. The inner placeholders still bind
            // personNumber and isArchive.
            return _unitOfWork.ExecuteQuery<AttractionView>($"SELECT * FROM(SELECT CAST(CASE WHEN Id IN ({string.Join(",", selectedIds.ToArray())})THEN 1 ELSE 0 END AS BIT ) AS IsChecked, * FROM({query}) t) t WHERE 1=1 ", personNumber, isArchive).ToList();
        }

        /// <summary>
        /// Метод возвращает список объектов находящихся на учёте в режиме временной регистрации транспортных средств
        /// </summary>
        /// <param name="personNumber">Регистрационный номер проверяемого лица</param>
        /// <returns>Список объектов аттракционной техники</returns>
        public List<AttractionView> GetTempRegistration(long personNumber, bool isArchive)
        {
            // Same filter as Get, except it keeps only rows with IsTempRegistration = 1.
            return _unitOfWork.ExecuteQuery<AttractionView>(
                "SELECT * FROM vwAttraction WHERE PersonNumber = {0} AND IsTempRegistration = 1 AND IsArchive = {1}",
                personNumber, isArchive).ToList();
        }

        public List<AttractionReportMOView> GetAttractionReportMOView(DateTime startDate, DateTime endDate)
        {
            // Both bounds go through StartOfDay and EndOfDay before being passed to
            // fnReportMOAttraction as {0} and {1}.
            startDate = startDate.StartOfDay();
            endDate = endDate.EndOfDay();

            return _unitOfWork.ExecuteQuery<AttractionReportMOView>("SELECT * FROM fnReportMOAttraction({0},{1})", startDate, endDate).ToList();
        }

        public List<AttractionView> GetAttractionSearch(DateTime? startDate, DateTime? endDate, long? inspecorate_Id, int selectType, DateTime? startDateDereg, DateTime? endDateDereg)
        {
            object[] p;
            // SqlQueryCreater returns the SQL text and fills p with the values for its
            // placeholders. Both must go to ExecuteQuery together.
            var query = SqlQueryCreater.BuildAttractionSqlQuery(inspecorate_Id, selectType, startDate, endDate, startDateDereg, endDateDereg, out p);
            return _unitOfWork.ExecuteQuery<AttractionView>(query, p).ToList();
        }

        public List<AttractionMapView> GetAttractionMap(long? inspectorate_Id, int selectType)
        {
            object[] p;
            // Same pattern as GetAttractionSearch: the builder returns the text and the parameter
            // array it needs.
            var query = SqlQueryCreater.BuildAttractionMapSqlQuery(inspectorate_Id, selectType, out p);
            return _unitOfWork.ExecuteQuery<AttractionMapView>(query, p).ToList();
        }

        public List<AttractionReportMOView> GetAttractionTotal(IS.DaldeNia.Platform.Core.Data.Inspectorate inspectorate, DateTime endDate)
        {
            endDate = endDate.EndOfDay();

            // inspectorate?.Id passes null when no inspectorate is given. Rows are counted per
            // Inspectorate_Id, and the aliases insp_Inspectorate_Id and TotalCount match
            // properties of AttractionReportMOView.
            return _unitOfWork.ExecuteQuery<AttractionReportMOView>("SELECT Inspectorate_Id as insp_Inspectorate_Id, COUNT(Inspectorate_Id) as TotalCount FROM fnGetAttraction({0},{1}) GROUP BY Inspectorate_Id", inspectorate?.Id, endDate).ToList();
        }

        public List<SupervisionAttractionView> ReportSupervisionAttraction(DateTime? startDate, DateTime? endDate)
        {
            // The dates are nullable here and pass through the same StartOfDay and EndOfDay calls
            // before reaching the function.
            startDate = startDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // Only rows with IsDeregistration = 0 are kept.
            return _unitOfWork.ExecuteQuery<SupervisionAttractionView>(@"Select * from dbo.fnReportAttractionSupervision({0},{1}) where IsDeregistration = 0 ", startDate, endDate).AsParallel().ToList(); 
        }   

        public List<SupervisionAttractionView> ReportSupervisionPerson(DateTime? startDate, DateTime? endDate)
        {
            startDate = startDate.StartOfDay();
            endDate = endDate.EndOfDay();

            // Reads the owner columns from the same function and filter as
            // ReportSupervisionAttraction. DISTINCT collapses an owner with several attractions
            // into a single row.
            return _unitOfWork.ExecuteQuery<SupervisionAttractionView>(@"SELECT DISTINCT OwnerName, INN, ogrn, RegistrationDate, RegistrationPlace, addresperson, FactualAdres, Kpp, Email, PhoneNumber, LastDateEditPerson,
                                                                            PersonGroupName from dbo.fnReportAttractionSupervision({0},{1}) where IsDeregistration = 0 ", startDate, endDate).AsParallel().ToList(); 
        }

        public List<AttractionView> GetAttractionToSuspension(long? Inspectorate_Id)
        {
            // "{0} IS NULL" makes the inspectorate filter optional, and {1} is the current time.
            // An active, unsuspended record is returned once either its DateEndRegistration or its
            // DateEndPlacement has passed.
            return _unitOfWork.ExecuteQuery<AttractionView>(@"SELECT * FROM vwAttraction WHERE IsArchive = 0 AND ({0} IS NULL OR Inspectorate_Id = {0}) AND IsSuspended = 0
                                                                AND (DateEndRegistration < {1} OR DateEndPlacement < {1})", Inspectorate_Id, DateTime.Now).ToList();
        }

        #region Поиск по грз регистрационному номеру заводской номер(СВР)

        public string GetAttractionByGrzOrWorkNumberOrSvrQuery(ParamsForQueryFindAttraction paramsForQuery, out object[] param)
        {
            // Because of TOP(1) and the ORDER BY appended at the end, a row with the lower
            // IsArchive value wins, and among equals the latest OperationDate wins.
            var query = "SELECT TOP(1) * FROM vwAttraction";
            var where = new List<string>();
            var paramList = new List<object>();
            // index numbers each placeholder in the order its value is added, so the {n} in every
            // condition matches its value's position in param.
            var index = 0;

            // Null and empty strings are both skipped, so only supplied criteria filter the query.
            if (!string.IsNullOrEmpty(paramsForQuery.Grz))
            {
                paramList.Add(paramsForQuery.Grz);
                where.Add($"IssuedGRZ = {{{index++}}}");
            }
            if (!string.IsNullOrEmpty(paramsForQuery.WorkNumber))
            {
                paramList.Add(paramsForQuery.WorkNumber);
                where.Add($"WorkNumber = {{{index++}}}");
            }
            if (!string.IsNullOrEmpty(paramsForQuery.Svr))
            {
                paramList.Add(paramsForQuery.Svr);
                where.Add($"AttractionSvr = {{{index++}}}");
            }
            // With Grz "A1" and Inspectorate_Id 4 only, the clause becomes "IssuedGRZ = {0} AND
            // Inspectorate_Id = {1}" and param becomes ["A1", 4].
            if (paramsForQuery.Inspectorate_Id.HasValue)
            {
                paramList.Add(paramsForQuery.Inspectorate_Id);
                where.Add($"Inspectorate_Id = {{{index++}}}");
            }

            // With no criteria the WHERE keyword is left out, and the query returns the top row of
            // the whole view.
            if (where.Count > 0)
            {
                query += " WHERE ";
            }

            param = paramList.ToArray();

            // The ORDER BY is appended whether or not any condition was added.
            return query += string.Join(" AND ", where) + " ORDER BY IsArchive, OperationDate DESC";
        }

        /// <summary>
        /// По грз регистрационному номеру заводской номер(СВР) запросим данные
        /// </summary>
        public AttractionView GetAttractionByGrzOrWorkNumberOrSvr(ParamsForQueryFindAttraction paramsForQuery)
        {
            object[] p;
            var query = GetAttractionByGrzOrWorkNumberOrSvrQuery(paramsForQuery, out p);
            // Returns null when no row matches.
            return _unitOfWork.ExecuteQuery<AttractionView>(query, p).FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// Метод возвращает объект аттракционной техники по AttractionId
        /// </summary>
        /// <param name="attraction_Id">Идентификатор записи в таблице AttractionSet</param>
        /// <returns>вернет найденный объект аттракционной техники</returns>
        public AttractionView GetByAttractionId(long attraction_Id)
        {
            // Single throws when no row or more than one row has this Attraction_Id, unlike the
            // FirstOrDefault lookups in this class.
            return _unitOfWork.ExecuteQuery<AttractionView>("SELECT * FROM vwAttraction WHERE Attraction_Id = {0}", attraction_Id).Single();
        }

        /// <summary>
        /// Метод возвращает списка определенных объектов аттракционной техники
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспекции</param>
        /// <param name="date">Дата проведения технического освидетельствования</param>
        /// <param name="dateFrom">Дата проведения технического освидетельствования</param>
        /// <returns>Список объектов аттракционной техники</returns>
        public List<AttractionView> GetByTechnicalEndCheckupDate(long inspectorate_Id, DateTime date, DateTime? dateFrom = null)
        {
            // Any failure is rethrown wrapped with the method name; the original exception stays
            // as InnerException.
            try
            {
                object[] param;

                // Keeps rows with IsArchive 0 in the inspectorate whose TechnicalEndCheckupDate
                // lies in the window (dateFrom, date]. When dateFrom is null the lower bound is
                // dropped.
                return _unitOfWork.ExecuteQuery<AttractionView>(GetQueryAttractionView(new ParamsForQuery
                {
                    EndCheckupDateFrom = dateFrom, 
                    EndCheckupDate = date, 
                    IsArchive = 0, 
                    Inspectorate_Id = inspectorate_Id

                }, out param), param).ToList();
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка в методе GetByTechnicalEndCheckupDate; ", ex);
            }
        }

        /// <summary>
        /// Метод возвращает списка определенных объектов аттракционной техники
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспекции</param>
        /// <param name="date">Текущая дата</param>
        /// <param name="dateFrom">Дата окончания регистрации</param>
        /// <returns>Список объектов аттракционной техники</returns>
        public List<AttractionView> GetByDateEndRegistration(long inspectorate_Id, DateTime date, DateTime? dateFrom = null)
        {
            try
            {
                object[] param;
                // Same pattern for DateEndRegistration: on or before date, and after dateFrom when
                // it is given.
                return _unitOfWork.ExecuteQuery<AttractionView>(GetQueryAttractionView(new ParamsForQuery {DateEndRegistrationFrom = dateFrom, DateEndRegistration = date, IsArchive = 0, Inspectorate_Id = inspectorate_Id}, out param), param).ToList();
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка в методе GetByDateEndRegistration; ", ex);
            }
        }

        /// <summary>
        /// Метод возвращает списка определенных объектов аттракционной техники
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспекции</param>
        /// <param name="date">Текущая дата</param>
        /// <returns>Список объектов аттракционной техники</returns>
        public List<AttractionView> GetByDateEndPlacement(long inspectorate_Id, DateTime date)
        {
            try
            {
                object[] param;
                // There is no lower bound here, so every active record whose DateEndPlacement is
                // on or before date is returned.
                return _unitOfWork.ExecuteQuery<AttractionView>(GetQueryAttractionView(new ParamsForQuery { DateEndPlacement = date, IsArchive = 0, Inspectorate_Id = inspectorate_Id }, out param), param).ToList();
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка в методе GetByDateEndPlacement; ", ex);
            }
        }

        /// <summary>
        /// Метод возвращает списка определенных объектов аттракционной техники
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспекции</param>
        /// <param name="date">Текущая дата</param>
        /// <returns>Список объектов аттракционной техники</returns>
        public List<AttractionView> GetByDateEndCurrentCertificate(long inspectorate_Id, DateTime date)
        {
            try
            {
                object[] param;
                // Compared against the view's CurrentCertificateEndDate column, on or before date.
                return _unitOfWork.ExecuteQuery<AttractionView>(GetQueryAttractionView(new ParamsForQuery { DateEndCurrentCertificate = date,  IsArchive = 0, Inspectorate_Id = inspectorate_Id }, out param), param).ToList();
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка в методе GetByDateEndCurrentCertificate; ", ex);
            }
        }

        /// <summary>
        /// Метод возвращает списка определенных объектов аттракционной техники
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспекции</param>
        /// <param name="date">Текущая дата</param>
        /// <returns>Список объектов аттракционной техники</returns>
        public List<AttractionView> GetByDateSuspension(long inspectorate_Id, DateTime date)
        {
            try
            {
                object[] param;
                // Besides DateSuspension on or before date, this also requires IsSuspended = 1.
                return _unitOfWork.ExecuteQuery<AttractionView>(GetQueryAttractionView(new ParamsForQuery { DateSuspension = date, IsArchive = 0, Inspectorate_Id = inspectorate_Id, IsSuspended = 1 }, out param), param).ToList(); 
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка в методе GetByDateSuspension; ", ex);
            }
        }

        public string GetQueryAttractionView(ParamsForQuery paramsForQuery, out object[] param)
        {
            var query = "SELECT * FROM vwAttraction";
            var where = new List<string>();
            var paramList = new List<object>();
            var index = 0;

            // The conditions are added in a fixed order, so the placeholder numbers depend on
            // which fields are set.
            if (paramsForQuery.Inspectorate_Id.HasValue)
            {
                paramList.Add(paramsForQuery.Inspectorate_Id);
                where.Add($"Inspectorate_Id = {{{index++}}}");
            }

            if (paramsForQuery.EndCheckupDate.HasValue)
            {
                // Dates are sent as strings in "yyyyMMdd HH:mm:ss" form, not as DateTime values.
                // SQL Server reads the unseparated yyyyMMdd form the same way under any language
                // or date-format setting.
                paramList.Add(paramsForQuery.EndCheckupDate.Value.ToString("yyyyMMdd HH:mm:ss"));
                where.Add($"TechnicalEndCheckupDate <= {{{index++}}}");
            }

            // The "From" bounds are strict (>) while the upper bounds are inclusive (<=), so two
            // windows that share an endpoint do not overlap.
            if (paramsForQuery.EndCheckupDateFrom.HasValue)
            {
                paramList.Add(paramsForQuery.EndCheckupDateFrom.Value.ToString("yyyyMMdd HH:mm:ss"));
                where.Add($"TechnicalEndCheckupDate > {{{index++}}}");
            }

            if (paramsForQuery.DateEndRegistration.HasValue)
            {
                paramList.Add(paramsForQuery.DateEndRegistration.Value.ToString("yyyyMMdd HH:mm:ss"));
                where.Add($"DateEndRegistration <= {{{index++}}}");
            }

            if (paramsForQuery.DateEndRegistrationFrom.HasValue)
            {
                paramList.Add(paramsForQuery.DateEndRegistrationFrom.Value.ToString("yyyyMMdd HH:mm:ss"));
                where.Add($"DateEndRegistration > {{{index++}}}");
            }

            if (paramsForQuery.DateEndPlacement.HasValue)
            {
                paramList.Add(paramsForQuery.DateEndPlacement.Value.ToString("yyyyMMdd HH:mm:ss"));
                where.Add($"DateEndPlacement <= {{{index++}}}");
            }

            if (paramsForQuery.DateEndCurrentCertificate.HasValue)
            {
                paramList.Add(paramsForQuery.DateEndCurrentCertificate.Value.ToString("yyyyMMdd HH:mm:ss"));
                where.Add($"CurrentCertificateEndDate <= {{{index++}}}");
            }

            if (paramsForQuery.DateSuspension.HasValue)
            {
                paramList.Add(paramsForQuery.DateSuspension.Value.ToString("yyyyMMdd HH:mm:ss"));
                where.Add($"DateSuspension <= {{{index++}}}");
            }

            if (paramsForQuery.IsSuspended.HasValue)
            {
                paramList.Add(paramsForQuery.IsSuspended);
                where.Add($"IsSuspended = {{{index++}}}");
            }

            // For GetByDateSuspension the result is "Inspectorate_Id = {0} AND DateSuspension <=
            // {1} AND IsSuspended = {2} AND IsArchive = {3}".
            if (paramsForQuery.IsArchive.HasValue)
            {
                paramList.Add(paramsForQuery.IsArchive);
                where.Add($"IsArchive = {{{index++}}}");
            }

            // With every field null there is no WHERE clause, and the whole view is selected.
            if (where.Count > 0)
            {
                query += " WHERE ";
            }

            param = paramList.ToArray();

            // No ORDER BY is added, so the row order is left to the database.
            return query + string.Join(" AND ", where);
        }
        /// <summary>
        /// Метод возвращает действующий объект аттракционной техники по регистрационному знаку
        /// </summary>
        /// <param name="attractionIdentity">Регистрационный знак (Идентификационный номер)</param>
        /// <returns>вернет найденный объект аттракционной техники</returns>
        public AttractionView GetActiveByAttractionIdentity(long attractionIdentity)
        {
            // Only a non-archived row qualifies. If several match, the first one returned is taken
            // with no explicit ordering.
            return _unitOfWork.ExecuteQuery<AttractionView>(
                "SELECT * FROM vwAttraction WHERE AttractionIdentity = {0} AND IsArchive = 0", attractionIdentity).
                FirstOrDefault();
        }

        /// <summary>
        /// Метод возвращает список объектов АТ определнного владельца, существующих на конечную дату
        /// </summary>
        /// <param name="inspectorate_Id">Идентификатор инспекции</param>
        /// <param name="number">Регистрационный номер проверяемого лица</param>
        /// <param name="endDate">Конечная дата</param>
        /// <returns>Список объектов АТ</returns>
        public List<AttractionView> GetByPersonNumber(long? inspectorate_Id, long number, DateTime? endDate)
        {
            // ExecuteQuery receives only the string from GetByPersonNumberQuery, with no separate
            // parameter values.
            return _unitOfWork.ExecuteQuery<AttractionView>(GetByPersonNumberQuery(inspectorate_Id, number, endDate)).ToList();
        }

        public string GetByPersonNumberQuery(long? inspectorate_Id, long number, DateTime? endDate)
        {
            // endDate goes through EndOfDay, then inspectorate_Id, endDate and number fill {0},
            // {1} and {2}. The function takes the inspectorate and the date, and the person number
            // filters its rows.
            endDate = endDate.EndOfDay();
            return _unitOfWork.BuildQueryString("SELECT * FROM fnGetAttraction ({0}, {1}) WHERE PersonNumber = {2}", inspectorate_Id, endDate, number);
        }
    }

    /// <summary>
    /// Filters for GetQueryAttractionView; a null field drops its condition. The date fields are
    /// inclusive upper bounds, except the two "From" fields, which are strict lower bounds.
    /// IsArchive and IsSuspended are compared directly with the view columns.
    /// </summary>
    public class ParamsForQuery
    {
        public DateTime? EndCheckupDate;
        public DateTime? EndCheckupDateFrom;
        public DateTime? DateEndRegistration;
        public DateTime? DateEndRegistrationFrom;
        public DateTime? DateEndPlacement;
        public DateTime? DateEndCurrentCertificate;
        public DateTime? DateSuspension;
        public long? Inspectorate_Id;
        public int? IsArchive;
        public int? IsSuspended;

    }

    /// <summary>
    /// Criteria for GetAttractionByGrzOrWorkNumberOrSvrQuery. Null or empty strings and a null
    /// Inspectorate_Id are ignored, and the supplied criteria are joined with AND.
    /// </summary>
    public class ParamsForQueryFindAttraction
    {
        public string Grz;
        public string WorkNumber;
        public string Svr;
        public long? Inspectorate_Id;
    }
}
