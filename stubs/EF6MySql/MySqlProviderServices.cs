// Stands in for the SQL Server EF6 provider (System.Data.Entity.SqlServer): provider services over
// MySqlConnector for MariaDB, with SQL for the query, insert, update and delete command trees.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using MySqlConnector;

namespace EF6MySql
{
    public sealed class MySqlProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "MySqlConnector";

        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var generator = new MySqlSqlGenerator();
            string sql = generator.Generate(commandTree);
            var parameters = new List<MySqlParameter>();
            foreach (KeyValuePair<string, System.Data.Entity.Core.Metadata.Edm.TypeUsage> p in commandTree.Parameters)
                parameters.Add(new MySqlParameter { ParameterName = p.Key });
            parameters.AddRange(generator.Parameters);
            return new MySqlCommandDefinition(sql, parameters);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // Fixed; the SQL Server provider queries the server version.
            return "MariaDB";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new MySqlProviderManifest();
        }
    }
}
