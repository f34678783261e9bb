// Stands in for the EDMS web API's data access: the rows of the 'delo' database (MariaDB, MySqlConnector).
using System;
using System.Collections.Generic;
using MySqlConnector;

namespace DeloWebApi
{
    internal sealed class Db
    {
        private readonly string _connStr;

        internal Db(string connStr)
        {
            _connStr = connStr;
        }

        /// <summary>Rows of the SQL as column -> value (DBNull as null); values go in as @p0, @p1, ...</summary>
        internal List<Dictionary<string, object>> Select(string sql, params object[] values)
        {
            var rows = new List<Dictionary<string, object>>();
            using (var conn = Open())
            using (var cmd = Command(conn, sql, values))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
            }
            return rows;
        }

        internal int Execute(string sql, params object[] values)
        {
            using (var conn = Open())
            using (var cmd = Command(conn, sql, values))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Column names of a table (or view), upper case.</summary>
        internal HashSet<string> Columns(string table)
        {
            var cols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in Select("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @p0", table))
                cols.Add(Convert.ToString(row["COLUMN_NAME"]));
            return cols;
        }

        /// <summary>
        /// The user's ISN when the login is a login of the database server that the password opens and an active
        /// USER_CL row names (ORACLE_ID), as the EDMS client checks it; else null.
        /// </summary>
        internal int? CheckUser(string login, string password)
        {
            var cs = new MySqlConnectionStringBuilder(_connStr) { UserID = login ?? "", Password = password ?? "" };
            try
            {
                using (var conn = new MySqlConnection(cs.ConnectionString))
                    conn.Open();
            }
            catch (MySqlException)
            {
                return null;
            }
            var rows = Select("SELECT ISN_LCLASSIF FROM USER_CL WHERE UPPER(ORACLE_ID) = UPPER(@p0) AND DELETED = 0", login);
            return rows.Count == 1 ? Convert.ToInt32(rows[0]["ISN_LCLASSIF"]) : (int?)null;
        }

        /// <summary>The bytes of the card file whose download handle (its ISN_REF_FILE) is given.</summary>
        internal byte[] GetContents(string handle)
        {
            var rows = Select("SELECT CONTENTS FROM REF_FILE WHERE ISN_REF_FILE = @p0", handle);
            return rows.Count == 1 ? (byte[])rows[0]["CONTENTS"] ?? new byte[0] : null;
        }

        private MySqlConnection Open()
        {
            var conn = new MySqlConnection(_connStr);
            conn.Open();
            return conn;
        }

        private static MySqlCommand Command(MySqlConnection conn, string sql, object[] values)
        {
            var cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd;
        }
    }
}
