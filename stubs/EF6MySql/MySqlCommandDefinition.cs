// Stands in for the SQL Server EF6 provider's command definition: makes a MySqlCommand with the
// generated SQL and its parameters.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using MySqlConnector;

namespace EF6MySql
{
    public sealed class MySqlCommandDefinition : DbCommandDefinition
    {
        private readonly string _sql;
        private readonly List<MySqlParameter> _parameters;

        public MySqlCommandDefinition(string sql, List<MySqlParameter> parameters)
        {
            _sql = sql;
            _parameters = parameters;
        }

        public override DbCommand CreateCommand()
        {
            var command = new MySqlCommand(_sql);
            foreach (MySqlParameter p in _parameters)
                command.Parameters.Add(new MySqlParameter(p.ParameterName, p.Value));
            return command;
        }
    }
}
