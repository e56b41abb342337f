/*
 * Turns field names and values that come from a page into Dynamic LINQ filters and ordering. Every
 * name goes through PropertyPath, which matches it without regard to case against the element
 * type's public properties and rebuilds it from their real names. Only property names reach the
 * expression text, while search values are passed as @0 and @1 parameters. Each filter from
 * WhereDynamic is chained onto the previous one, so all of them must hold. The IEnumerable
 * overloads wrap the sequence with AsQueryable and run the same code in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Reflection;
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
        /// "date" - дата в пределах суток (нераспознанная дата не отбирает), иной - равенство значению.
        /// </summary>
        public static IQueryable<T> WhereDynamic<T>(this IQueryable<T> source, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType)
        {
            // A null dictionary returns the source untouched; entries whose value is null or blank
            // are skipped below.
            if (searchBy == null)
                return source;

            foreach (var item in searchBy.Where(x => x.Value != null && !string.IsNullOrWhiteSpace(x.Value.Value)))
            {
                string type = null;
                // A missing type dictionary or key leaves type null, which the string branch
                // handles.
                searchByType?.TryGetValue(item.Key, out type);
                Type propertyType;
                // np() makes a null link along the path give null instead of throwing; for
                // example, "owner.name" becomes np(Owner.Name). propertyType ends up as the type
                // of the last segment.
                var field = "np(" + PropertyPath(typeof(T), item.Key, out propertyType) + ")";
                var value = item.Value.Value.Trim();

                if (type == null || type == "string")
                {
                    // Both sides are lowered, so a trimmed "AbC" matches "xabcx". The null test
                    // keeps ToLower off null values.
                    source = source.Where(field + " != null && " + field + ".ToLower().Contains(@0)", value.ToLower());
                }
                else if (type == "date")
                {
                    DateTime date;
                    // A value that does not parse under the current culture adds no condition. A
                    // parsed value keeps the half-open day from its midnight to the next midnight.
                    if (DateTime.TryParse(value, out date))
                        source = source.Where(field + " >= @0 && " + field + " < @1", date.Date, date.Date.AddDays(1));
                }
                else
                {
                    // The text is converted to the property's type with Nullable unwrapped; for
                    // example, "42" for a long? becomes 42L. A value that cannot be converted
                    // makes Convert.ChangeType throw.
                    source = source.Where(field + " == @0", Convert.ChangeType(value, Nullable.GetUnderlyingType(propertyType) ?? propertyType));
                }
            }

            return source;
        }

        public static IEnumerable<T> WhereDynamic<T>(this IEnumerable<T> source, IDictionary<string, SearchItem> searchBy, IDictionary<string, string> searchByType)
        {
            // Still an IQueryable underneath, so later Dynamic LINQ calls keep working on it.
            return source.AsQueryable().WhereDynamic(searchBy, searchByType);
        }

        /// <summary>
        /// Сортировка вида "Поле.Поле:true" (true - по возрастанию); без сортировки - по defaultSort.
        /// </summary>
        public static IQueryable<T> OrderDynamic<T>(this IQueryable<T> source, string sort, string defaultSort = null)
        {
            // A blank sort falls back to defaultSort; if that is also blank, the order is left as
            // it is.
            if (string.IsNullOrWhiteSpace(sort))
                sort = defaultSort;
            if (string.IsNullOrWhiteSpace(sort))
                return source;

            var parts = sort.Split(':');
            // "Name:false" gives "Name descending", and no suffix or "true" gives ascending. A
            // suffix that is not a boolean makes bool.Parse throw.
            return source.OrderBy(PropertyPath(typeof(T), parts[0], out _) + (parts.Length > 1 && !bool.Parse(parts[1]) ? " descending" : " ascending"));
        }

        public static IEnumerable<T> OrderDynamic<T>(this IEnumerable<T> source, string sort, string defaultSort = null)
        {
            return source.AsQueryable().OrderDynamic(sort, defaultSort);
        }

        /// <summary>
        /// Путь "Поле.Поле" со страницы, сверенный со свойствами типа: в выражение идут только имена свойств.
        /// </summary>
        private static string PropertyPath(Type type, string path, out Type propertyType)
        {
            var names = new List<string>();
            propertyType = type;
            foreach (var name in path.Split('.'))
            {
                // Segments are trimmed and resolved one after another against the previous
                // segment's type. An unknown segment throws ArgumentException naming the whole
                // path, and names that differ only by case make GetProperty throw
                // AmbiguousMatchException.
                var property = propertyType.GetProperty(name.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null)
                    throw new ArgumentException("Нет поля " + path + " в " + type.Name + ".");
                names.Add(property.Name);
                // Moving on to the property's type lets a path follow navigation properties. The
                // final type goes back to the caller for value conversion.
                propertyType = property.PropertyType;
            }
            return string.Join(".", names);
        }
    }
}
