/*
 * Declares reads of attraction views by person number within an optional inspectorate, and a
 * single lookup by the fields carried in ParamsForQueryFindAttraction.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using IS.DaldeNia.Core.Data;
    using System;
    using System.Collections.Generic;

    public interface IAttractionViewDAO 
    {
        List<AttractionView> GetByPersonNumber(long? inspectorate_Id, long number, DateTime? endDate);
       
        AttractionView GetAttractionByGrzOrWorkNumberOrSvr(ParamsForQueryFindAttraction paramsForQuery);
    }
}
