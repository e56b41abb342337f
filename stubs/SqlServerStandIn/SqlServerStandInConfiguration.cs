// Замена SQL Server (stand-in): регистрация поставщика EF6 для соединений Microsoft.Data.Sqlite.
using System.Data.Entity;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class SqlServerStandInConfiguration : DbConfiguration
    {
        public SqlServerStandInConfiguration()
        {
            SetProviderFactory("Microsoft.Data.Sqlite", SqliteFactory.Instance);
            SetProviderServices("Microsoft.Data.Sqlite", new SqlServerStandInProviderServices());
        }
    }
}
