using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.Entity;
using System.Globalization;
using System.Linq;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Единица работы: контекст EF над открытым соединением с БД.
    /// </summary>
    public abstract class UnitOfWorkBase : DbContext
    {
        protected UnitOfWorkBase(DbConnection connection)
            : base(connection, false)
        {
        }

        public DbSet<T> DbSet<T>() where T : class
        {
            return Set<T>();
        }

        /// <summary>
        /// Выполнить запрос SQL; {0}, {1}... становятся параметрами.
        /// </summary>
        public IEnumerable<T> ExecuteQuery<T>(string query, params object[] parameters)
        {
            return Database.SqlQuery<T>(query, parameters);
        }

        /// <summary>
        /// Текст запроса, в который значения вписаны литералами SQL.
        /// </summary>
        public string BuildQueryString(string query, params object[] parameters)
        {
            return string.Format(query, parameters.Select(ToSqlLiteral).ToArray());
        }

        /// <summary>
        /// Строка соединения с правами администратора БД (настройка AdminConnectionString).
        /// </summary>
        public static string BuildAdminConnectionString()
        {
            return ConfigurationManager.AppSettings["AdminConnectionString"];
        }

        private static object ToSqlLiteral(object value)
        {
            if (value == null)
                return "NULL";
            if (value is string)
                return "N'" + ((string)value).Replace("'", "''") + "'";
            if (value is DateTime)
                return "'" + ((DateTime)value).ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if (value is bool)
                return (bool)value ? "1" : "0";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
