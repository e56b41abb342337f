namespace IS.DaldeNia.DAL.Attraction
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Core.Data;
    using Platform.Common;
    using Platform.DAL.Common;

    /// <summary>
    /// Объект модели. Операция проверки машин.
    /// </summary>
    public class AttractionCheckupOperationViewDAO : AbstractDAO<AttractionCheckupOperationView>, IAttractionCheckupOperationViewDAO
    {
        public AttractionCheckupOperationViewDAO(UnitOfWorkBase context)
            : base(context) {}

        /// <summary>
        /// Получить по ключу.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="registrationDocument">
        /// Номер свидетельства о регистрации.
        /// </param>
        /// <param name="personNumber">
        /// Номер владельца машины.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public List<AttractionCheckupOperationView> Get(long id, string registrationDocument, long personNumber)
        {
            // Matches this owner's rows whose Attraction_Id equals id or whose certificate number
            // equals registrationDocument. Either key may match, so one call can return several
            // rows.
            return _unitOfWork.ExecuteQuery<AttractionCheckupOperationView>(
                "SELECT * FROM vwAttractionCheckupOperation WHERE PersonNumber = {0} AND (Attraction_Id = {1} OR RegistrationCertificateNumber = {2})", personNumber, id, registrationDocument
                ).ToList();
        }


        /// <summary>
        /// Все спец.документы выданные ранее по владельцу машины
        /// </summary>
        /// <param name="personNumber">Номер владельца машины</param>
        public List<AttractionCheckupOperationView> GetAllSpecialDocumentByPersonNumber(long personNumber, DateTime? startDate, DateTime? endDate)
        {
            return _unitOfWork.ExecuteQuery<AttractionCheckupOperationView>(GetAllSpecialDocumentByPersonNumberQuery(personNumber, startDate, endDate)).ToList();
        }

        public string GetAllSpecialDocumentByPersonNumberQuery(long personNumber, DateTime? startDate, DateTime? endDate)
        {
            // Bounds are stretched to whole days so that checkups made later on the end date still
            // fall inside BETWEEN.
            startDate = DateHelper.StartOfDay(startDate);
            endDate = DateHelper.EndOfDay(endDate);

            // Only rows with a series or a number count as special documents. If a date bound
            // reaches the query as null, ISNULL replaces it with CheckupDate, which leaves that
            // side of the range open.
            return _unitOfWork.BuildQueryString(
                "SELECT * FROM vwAttractionCheckupOperation WHERE PersonNumber = {0} AND (Serie is not null OR Number is not null) AND CheckupDate BETWEEN ISNULL({1}, CheckupDate) AND ISNULL({2}, CheckupDate)", personNumber, startDate, endDate);
        }
    }
}
