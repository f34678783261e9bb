/*
 * Changes data in the document system directly over OLE DB. ChangeDeloState connects to the
 * configured server as the database's web user and reads the case's closed flag. It updates the
 * row only when the requested state differs from the stored one. ChangeLoginPwd connects with the
 * admin credentials it is given and runs the SQL Server procedure sp_password to set a login's
 * password.
 */
using System;
using System.Data.OleDb;
using DeloProvider;

namespace MELVILIA.AIS.EosDelo
{
    /// <summary>
    /// Запросы к СЭД через OLEDB-провайдер
    /// </summary>
    public static class OleQueriesCustom
    {
        /// <summary>
        /// Сменить состояние дела
        /// </summary>
        /// <param name="deloIsn">Идентификатор дела</param>
        /// <param name="newState">Новое состояние дела</param>
        public static void ChangeDeloState(int deloIsn, DeloState newState)
        {
            var dbSrv = EosDeloVariables.DeloSrv;
            var dbName = EosDeloVariables.DeloDbs;
            string connectionString;
            // Both branches log in as the database's web user with the password of
            // EosDeloSettings.WebUserPassword; the SQL Server catalog name gets the "_DB" suffix.
            if (EosLogic.DatabaseType == DatabaseKind.MSSQL)
                connectionString = "Data Source=" + dbSrv + "; Initial Catalog=" + dbName + "_DB; User Id=" + dbName + "_web_user; Password=" + EosDeloSettings.WebUserPassword + "; Provider=SqlOleDb";
            else
                connectionString = "Provider=OraOLEDB.Oracle;Data Source=" + dbSrv + ";User Id=" + dbName + "_web_user;Password=" + EosDeloSettings.WebUserPassword + ";";
            using (var connection = new OleDbConnection(connectionString))
            {
                connection.Open();

                var sql = $"select closed from nomenkl_cl where isn_lclassif={deloIsn}";
                var command = new OleDbCommand(sql, connection);


                // A missing row makes ExecuteScalar return null, and Convert.ToBoolean turns null
                // into false. An unknown case therefore counts as open, and the close update then
                // matches no row.
                var isClosed = Convert.ToBoolean(command.ExecuteScalar());

                // Asking for the state the case already has, or for any other DeloState value,
                // runs no update.
                if (!isClosed && newState == DeloState.Закрыто)
                {

                    // Closing also sets the archive flag and records the active user as closer
                    // and today as the close date.
                    sql = $"update nomenkl_cl set closed=1, arch_flag=1, close_who={HeadWrapper.ActiveUser.Isn}, close_date=? where isn_lclassif={deloIsn}";
                    command = new OleDbCommand(sql, connection);
                    // OLE DB binds each ? placeholder by position, not by name; DateTime.Today
                    // gives the date with a zero time.
                    command.Parameters.AddWithValue("@closeDate", DateTime.Today);
                    command.ExecuteNonQuery();
                }

                if (isClosed && newState == DeloState.Открыто)
                {
                    // Reopening clears every field that closing set.
                    sql = $"update nomenkl_cl set closed=0, arch_flag=0, close_who=null, close_date=null where isn_lclassif={deloIsn}";
                    command = new OleDbCommand(sql, connection);
                    command.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        public static void ChangeLoginPwd(string server, string dataBase, string adminLogin, string adminPass,
    string newPass, string targetLogin)
        {
            var connectionString = "Data Source=" + server + "; Initial Catalog=" + dataBase + "; User Id=" +
                                   adminLogin + "; Password=" + adminPass + "; Provider=SqlOleDb";
            using (var connection = new OleDbConnection(connectionString))
            {
                connection.Open();
                // sp_password takes the old password, the new password and the login in that
                // order; here the old password is NULL, and the two ? values bind by position.
                var sql = "EXECUTE sp_password NULL, ?, ?";
                var command = new OleDbCommand(sql, connection);
                // Null arguments are sent as empty strings, not as database nulls.
                command.Parameters.AddWithValue("@newPass", newPass ?? string.Empty);
                command.Parameters.AddWithValue("@targetLogin", targetLogin ?? string.Empty);
                command.ExecuteNonQuery();
                connection.Close();
            }
        }

    }
}
