// Замена SQL Server (stand-in): SQL Server на этих машинах не запускается, его место занимает SQLite в процессе.
// Соединение с файлом БД SQLite, открытое так, чтобы EF6 и запросы DAL работали как с SQL Server.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Text.RegularExpressions;
using System.Transactions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class SqlServerStandInConnection : SqliteConnection
    {
        static SqlServerStandInConnection()
        {
            DbConfiguration.SetConfiguration(new SqlServerStandInConfiguration());
        }

        private SqlServerStandInConnection(string file)
            : base("Data Source=" + file + ";Foreign Keys=True")
        {
        }

        /// <summary>
        /// Открыть файл БД: функции SQL Server, которых нет в SQLite, и схема dbo (тот же файл).
        /// </summary>
        public static SqlServerStandInConnection Open(string file)
        {
            var connection = new SqlServerStandInConnection(file);
            connection.Open();
            // Как в SQL Server: сравнение без учёта регистра (сортировка БД по умолчанию), LOWER и UPPER - для всех букв.
            connection.CreateFunction("charindex", (string find, string search) =>
                find == null || search == null ? (long?)null : search.IndexOf(find, StringComparison.OrdinalIgnoreCase) + 1);
            connection.CreateFunction("lower", (string value) => value?.ToLowerInvariant());
            connection.CreateFunction("upper", (string value) => value?.ToUpperInvariant());
            // sqlite3_changes counts only the last INSERT, UPDATE or DELETE, and a SELECT leaves
            // it unchanged. SQL Server's @@ROWCOUNT is also set by a SELECT.
            connection.CreateFunction("last_rows_affected", () => (long)SQLitePCL.raw.sqlite3_changes(connection.Handle));
            connection.Execute("ATTACH DATABASE '" + file.Replace("'", "''") + "' AS dbo");
            return connection;
        }

        /// <summary>
        /// Команды запросов DAL (Database.SqlQuery) читают результат, как с SQL Server.
        /// </summary>
        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerStandInCommand { Connection = this, CommandTimeout = DefaultTimeout };
        }

        /// <summary>
        /// Создать таблицы по модели EF контекста, затем представления из файла (пакеты разделены строками GO).
        /// </summary>
        public static void CreateDatabase(DbContext context, string viewsFile)
        {
            var connection = (SqlServerStandInConnection)context.Database.Connection;
            connection.Execute(((IObjectContextAdapter)context).ObjectContext.CreateDatabaseScript());
            foreach (var batch in Regex.Split(File.ReadAllText(viewsFile), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                if (!string.IsNullOrWhiteSpace(batch))
                    connection.Execute(batch);
            }
        }

        /// <summary>
        /// Отложенная транзакция: немедленная блокировала бы второе подключение того же файла (dbo).
        /// </summary>
        public override SqliteTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel)
        {
            return BeginTransaction(isolationLevel, true);
        }

        /// <summary>
        /// Участие в TransactionScope: транзакция SQLite фиксируется или откатывается вместе с внешней.
        /// </summary>
        public override void EnlistTransaction(Transaction transaction)
        {
            if (transaction == null)
                return;
            Execute("BEGIN");
            transaction.EnlistVolatile(new TransactionEnlistment(this), EnlistmentOptions.None);
        }

        private void Execute(string sql)
        {
            using (var command = CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private sealed class TransactionEnlistment : IEnlistmentNotification
        {
            private readonly SqlServerStandInConnection _connection;

            public TransactionEnlistment(SqlServerStandInConnection connection)
            {
                _connection = connection;
            }

            public void Prepare(PreparingEnlistment preparingEnlistment)
            {
                preparingEnlistment.Prepared();
            }

            public void Commit(Enlistment enlistment)
            {
                _connection.Execute("COMMIT");
                enlistment.Done();
            }

            public void Rollback(Enlistment enlistment)
            {
                _connection.Execute("ROLLBACK");
                enlistment.Done();
            }

            public void InDoubt(Enlistment enlistment)
            {
                enlistment.Done();
            }
        }
    }
}
