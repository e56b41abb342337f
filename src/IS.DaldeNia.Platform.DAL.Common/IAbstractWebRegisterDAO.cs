/*
 * Declares three paged register reads with the same signatures as AbstractRegisterDAO's
 * GetWithPaging overloads. They differ in how the total comes back and in whether an id list
 * narrows the rows.
 */
using System;
using System.Collections.Generic;

namespace IS.DaldeNia.Platform.DAL.Common
{
    public interface IAbstractWebRegisterDAO<T>
    {
        List<T> GetWithPaging(long? Inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out int count, List<long> selectedItemsId);

        List<T> GetWithPaging(long? Inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out ITotalCounter count);

        List<T> GetWithPaging(long? Inspectorate_Id, DateTime? dateFrom, DateTime? dateTo, int start, int limit, string sort, string search, out int count);
    }
}
