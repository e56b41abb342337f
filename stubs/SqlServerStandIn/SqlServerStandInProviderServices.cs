// Замена SQL Server (stand-in): поставщик EF6. SQL строит поставщик System.Data.SQLite.EF6 (его родная библиотека
// не загружается), выполняет Microsoft.Data.Sqlite; таблицы создаются по модели хранения EF.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite.EF6;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class SqlServerStandInProviderServices : DbProviderServices
    {
        private static readonly DbProviderServices SqliteServices =
            (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

        /// <summary>
        /// Returns a fixed token for any connection, whereas SqlProviderServices reads the server
        /// version from the connection to choose its token.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "ISO8601";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqliteServices.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            // The command text comes from the System.Data.SQLite generator, so it is SQLite SQL
            // rather than the T-SQL that SqlProviderServices emits. Parameters keep only name,
            // type, direction and value; size, precision and scale are not copied.
            return new CommandDefinition(SqliteServices.CreateCommandDefinition(providerManifest, commandTree).CreateCommand());
        }

        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            var container = storeItemCollection.GetItems<EntityContainer>().Single();
            var script = new StringBuilder();
            foreach (var set in container.BaseEntitySets.OfType<EntitySet>())
            {
                var columns = set.ElementType.Properties
                    .Select(p => Quote(p.Name) + " " + p.TypeName + (p.IsStoreGeneratedIdentity ? " PRIMARY KEY AUTOINCREMENT" : "") + (p.Nullable ? "" : " NOT NULL"))
                    .ToList();
                if (!set.ElementType.KeyProperties.Any(p => p.IsStoreGeneratedIdentity))
                    columns.Add("PRIMARY KEY (" + string.Join(", ", set.ElementType.KeyProperties.Select(p => Quote(p.Name))) + ")");

                foreach (var association in container.BaseEntitySets.OfType<AssociationSet>())
                {
                    var constraint = association.ElementType.ReferentialConstraints.Single();
                    if (association.AssociationSetEnds[constraint.ToRole.Name].EntitySet != set)
                        continue;
                    columns.Add("FOREIGN KEY (" + string.Join(", ", constraint.ToProperties.Select(p => Quote(p.Name))) + ") REFERENCES "
                                + Quote(association.AssociationSetEnds[constraint.FromRole.Name].EntitySet.Table) + " ("
                                + string.Join(", ", constraint.FromProperties.Select(p => Quote(p.Name))) + ")"
                                + (constraint.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : ""));
                }

                script.AppendLine("CREATE TABLE " + Quote(set.Table) + " (" + string.Join(", ", columns) + ");");
            }

            return script.ToString();
        }

        private static string Quote(string name)
        {
            return "\"" + name + "\"";
        }

        /// <summary>
        /// Команда, построенная System.Data.SQLite, перенесённая в команду Microsoft.Data.Sqlite.
        /// </summary>
        private sealed class CommandDefinition : DbCommandDefinition
        {
            private readonly DbCommand _prototype;

            public CommandDefinition(DbCommand prototype)
            {
                _prototype = prototype;
            }

            public override DbCommand CreateCommand()
            {
                var command = new SqlServerStandInCommand { CommandText = _prototype.CommandText };
                foreach (DbParameter parameter in _prototype.Parameters)
                {
                    command.Parameters.Add(new SqliteParameter
                    {
                        ParameterName = parameter.ParameterName,
                        DbType = parameter.DbType,
                        Direction = parameter.Direction,
                        Value = parameter.Value
                    });
                }

                return command;
            }
        }
    }
}
