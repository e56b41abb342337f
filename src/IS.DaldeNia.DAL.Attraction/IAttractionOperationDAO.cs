/*
 * Declares data access for attraction operations: the Operation records of one attraction within
 * an optional date range, and every AttractionOperation without filtering.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.Platform.Core.Data;
    using System;
    using System.Collections.Generic;

    public interface IAttractionOperationDAO 
    {
        List<Operation> GetAttractionOperations(long attraction_Id,  DateTime? beginDate, DateTime? endDate);
        /// <summary>
        /// Получить для всех АО
        /// </summary>
        List<AttractionOperation> GetAll();
    }
}
