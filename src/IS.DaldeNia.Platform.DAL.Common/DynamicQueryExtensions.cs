using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Поиск и сортировка по именам полей, пришедшим со страницы.
    /// </summary>
    public static class DynamicQueryExtensions
    {
        /// <summary>
        /// Отбор по значениям полей. Тип поиска поля: "string" (по умолчанию) - вхождение без учёта регистра,
        /// "date" - дата в пределах суток, иной - равенство значению.
        /// </summary>
        public static IQueryable<T> WhereDynamic<T>(this IQueryable<T> source, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType)
        {
            if (searchBy == null)
                return source;

            foreach (var item in searchBy.Where(x => x.Value != null && !string.IsNullOrWhiteSpace(x.Value.Value)))
            {
                string type = null;
                searchByType?.TryGetValue(item.Key, out type);
                var field = "np(" + item.Key + ")";
                var value = item.Value.Value.Trim();

                if (type == null || type == "string")
                {
                    source = source.Where(field + " != null && " + field + ".ToLower().Contains(@0)", value.ToLower());
                }
                else if (type == "date")
                {
                    var date = DateTime.Parse(value).Date;
                    source = source.Where(field + " >= @0 && " + field + " < @1", date, date.AddDays(1));
                }
                else
                {
                    var propertyType = item.Key.Split('.').Aggregate(typeof(T), (t, name) => t.GetProperty(name).PropertyType);
                    source = source.Where(field + " == @0", Convert.ChangeType(value, Nullable.GetUnderlyingType(propertyType) ?? propertyType));
                }
            }

            return source;
        }

        public static IEnumerable<T> WhereDynamic<T>(this IEnumerable<T> source, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType)
        {
            return source.AsQueryable().WhereDynamic(searchBy, searchByType);
        }

        /// <summary>
        /// Сортировка вида "Поле.Поле:true" (true - по возрастанию); без сортировки - по defaultSort.
        /// </summary>
        public static IQueryable<T> OrderDynamic<T>(this IQueryable<T> source, string sort, string defaultSort = null)
        {
            if (string.IsNullOrWhiteSpace(sort))
                sort = defaultSort;
            if (string.IsNullOrWhiteSpace(sort))
                return source;

            var parts = sort.Split(':');
            return source.OrderBy(parts[0] + (parts.Length > 1 && !bool.Parse(parts[1]) ? " descending" : " ascending"));
        }

        public static IEnumerable<T> OrderDynamic<T>(this IEnumerable<T> source, string sort, string defaultSort = null)
        {
            return source.AsQueryable().OrderDynamic(sort, defaultSort);
        }
    }
}
