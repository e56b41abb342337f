/*
 * Builds SQL text with {n} placeholders for attraction lists and the attraction map, and returns
 * the values for those placeholders through an out array so the caller can run the text with them.
 * BuildAttractionSqlQuery filters the vwAttraction view either by a single identity or by
 * inspectorate, date ranges and suspension. BuildAttractionMapSqlQuery calls a table function with
 * its two arguments. WrapRequestInCount turns either query into a row count query that keeps the
 * same placeholders.
 */
namespace IS.DaldeNia.DAL.Attraction.Infrastructure
{
    using IS.DaldeNia.Platform.Common;
    using System;

    public class SqlQueryCreater
    {
        public static string BuildAttractionSqlQuery(long? inspectorate_Id, int selectType, DateTime? startDate, DateTime? endDate, DateTime? startDateDereg, DateTime? endDateDereg, out object[] parameters, bool isForSuspendedRegister = false, long? attractionIdentity=null)
        {
            // Slot positions are fixed: {0} and {1} hold the registration range, {2} and {3} the
            // deregistration range, and {4} the identity. All five are filled even when the text
            // uses fewer of them.
            parameters = new object[]
            {
                DateHelper.StartOfDay(startDate),
                DateHelper.EndOfDay(endDate),
                DateHelper.StartOfDay(startDateDereg),
                DateHelper.EndOfDay(endDateDereg),
                attractionIdentity
            };
            // ID>0 gives a WHERE clause that every later condition can extend with AND.
            string sqlQuery = $"SELECT * FROM vwAttraction WHERE ID>0 ";
            // если задан идентификатор деятельности, то по нему и отбираем
            // остальные условия отбора - игнорируем.
            if (attractionIdentity.HasValue)
                sqlQuery = sqlQuery + " AND (AttractionIdentity = {4} OR Attraction_Id = {4})";
            else
            {
               
                // This branch runs only without an identity. A selectType outside 0 to 2 adds no
                // date condition. For example, selectType 2 yields IsArchive = 1 plus both the
                // deregistration and registration ranges.
                if (inspectorate_Id.HasValue)
                    sqlQuery += " AND Inspectorate_Id="+inspectorate_Id;
                // Отбор по дате регистрации
                if (selectType == 0)
                    sqlQuery += " AND RegistrationDate between {0} AND {1}";
                // Отбор по дате регистрации и предусматривающий только зарегистированных
                else if (selectType == 1)
                {
                    sqlQuery += " AND RegistrationDate between {0} AND {1}";
                    sqlQuery += " AND IsArchive = 0";
                }
                    // Отбор по дереистрации
                else if (selectType == 2)
                {
                    sqlQuery += " AND IsArchive = 1";
                    sqlQuery += " AND DeregistrationDate between {2} AND {3} ";
                    // обязательно необходимо наличие отбора по доатам регистрации
                    sqlQuery += " AND RegistrationDate between {0} AND {1}";
                }
              // отбор по приостановленным
              if (isForSuspendedRegister)
                {
                    // Both end dates are compared against {1}, the DateHelper-adjusted endDate, so
                    // endDate matters here even when selectType adds no date filter.
                    sqlQuery += " AND IsSuspended = 0 AND (DateEndRegistration < {1} OR DateEndPlacement < {1})";
                }
            }
            return sqlQuery;
        }

        // Строитель для карты аттракционов
        public static string BuildAttractionMapSqlQuery(long? inspectorate_Id, int selectType, out object[] parameters)
        {
            parameters = new object[]
            {
                inspectorate_Id, selectType
            };
            string sqlQuery = "SELECT * FROM fnGetAttractionMap({0},{1})";
            
            return sqlQuery;
        }

        /// <summary>
        /// The inner query keeps its placeholders, so the count runs with the same parameters
        /// array.
        /// </summary>
        public static string WrapRequestInCount(string request)
        {
            return "SELECT COUNT(*) FROM (" + request +") t";
        }

    }
}
