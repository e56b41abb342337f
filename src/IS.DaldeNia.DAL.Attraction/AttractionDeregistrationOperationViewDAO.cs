namespace IS.DaldeNia.DAL.Attraction
{
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.Platform.Core.Data.Consts;
    using IS.DaldeNia.Platform.DAL.Common;

    /// <summary>
    /// Класс для работы с ДАО просмотра отчёта по снятию с учёта Объекта аттракционной техники
    /// </summary>
    public class AttractionDeregistrationOperationViewDAO : AbstractRegisterDAO<AttractionDeregistrationOperationView>
    {
        public AttractionDeregistrationOperationViewDAO(UnitOfWorkBase context)
            : base(context)
        { }

        /// <summary>
        /// Наименование отчёта выгрузки информации об объекте аттракционной техники
        /// </summary>
        protected override string registerName
        {
            get { return LogReportConsts.RegisterAttractionDeregistration; }
        }

        /// <summary>
        /// Наименование представления для получения данных
        /// </summary>
        protected override string viewName
        {
            get { return "vwFake"; }
        }

        /// <summary>
        /// Наименование столбца для сортировки записей при первоначальной загрузке списка
        /// </summary>
        protected override string orderBy
        {
            get { return "OperationDate"; }
        }

        /// <summary>
        /// Получить список операций снятия с учёта объектов аттракционной техники
        /// </summary>
        /// <returns>Список операций снятия с учёта объектов аттракционной техники</returns>
        public override List<AttractionDeregistrationOperationView> Get(IS.DaldeNia.Platform.Core.Data.Inspectorate inspectorate, DateTime? startDate, DateTime? endDate)
        {
            // Absent filters become NULL, so ISNULL compares each row with itself and the
            // condition always holds. If only startDate is given, the upper bound is the row's own
            // date. BETWEEN includes both ends. Inner joins drop operations with no matching
            // reason, person, inspector or inspectorate. ISNULL on name parts stops one NULL from
            // emptying the whole name.
            const string COMMON_QUERY = @"
Select
    der.Id,
	der.Attraction_Id,
	reason.Name as DeregistrationReason,
	oper.OperationDate,
    p.Number AS PersonNumber,
    p.Version AS PersonVersion,
    p.Id AS Person_Id,
    p.Name AS PersonName,
    p.Address AS PersonAddress,
    ISNULL(i.Surname, '') + ' ' + ISNULL(i.Firstname, '') + ' ' + ISNULL(i.Middlename, '') AS InspectorName,
    ir.Name AS Inspectorate,
    ir.Code AS InspectorateCode,
    ir.Id AS Inspectorate_Id

from OperationSet_AttractionDeregistrationOperation der 
JOIN	AttractionDeregistrationReasonSet reason on reason.Id = der.AttractionDeregistrationReason_Id 
JOIN	OperationSet oper on oper.Id = der.Id 
JOIN	vwPersonCommon p ON p.Id = oper.Person_Id 
JOIN	InspectorSet i ON i.Id = oper.Inspector_Id 
JOIN	InspectorateSet ir ON ir.Id = i.Inspectorate_Id

WHERE ir.Id = ISNULL({0}, ir.Id) AND 
oper.OperationDate BETWEEN ISNULL({1}, oper.OperationDate) AND ISNULL({2}, oper.OperationDate) 
ORDER BY oper.OperationDate";

            // A missing inspectorate, or one with Code 0, is sent as NULL, so every inspectorate
            // is returned.
            return _unitOfWork.ExecuteQuery<AttractionDeregistrationOperationView>(
                COMMON_QUERY, 
                inspectorate != null && inspectorate.Code != 0 ? (long ?)inspectorate.Id : null, 
                startDate, 
                endDate).ToList();
        }
    }
}
