/*
 * Declares loading attraction checkup operation views by person number, optionally bounded by
 * start and end dates.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using IS.DaldeNia.Core.Data;
    using System;
    using System.Collections.Generic;

    public interface IAttractionCheckupOperationViewDAO 
    {
        List<AttractionCheckupOperationView> GetAllSpecialDocumentByPersonNumber(long personNumber, DateTime? startDate, DateTime? endDate);
    }
}
