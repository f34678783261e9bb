// Stands in for the SQL Server registration of EF6: named by the caller's config
// (<entityFramework codeConfigurationType="EF6MySql.MySqlEfConfiguration, EF6MySql">), it registers
// MySqlConnector, this provider and its connection factory.
using System.Data.Entity;
using MySqlConnector;

namespace EF6MySql
{
    public sealed class MySqlEfConfiguration : DbConfiguration
    {
        public MySqlEfConfiguration()
        {
            SetProviderFactory(MySqlProviderServices.ProviderInvariantName, MySqlConnectorFactory.Instance);
            SetProviderServices(MySqlProviderServices.ProviderInvariantName, MySqlProviderServices.Instance);
            SetDefaultConnectionFactory(new MySqlConnectionFactory());
        }
    }
}
