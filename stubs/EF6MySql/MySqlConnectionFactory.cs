// Stands in for the SQL Server connection factory of EF6: a context given a connection string
// connects to MariaDB through MySqlConnector.
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using MySqlConnector;

namespace EF6MySql
{
    public sealed class MySqlConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return new MySqlConnection(nameOrConnectionString);
        }
    }
}
