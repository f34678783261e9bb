// Stands in for the EDMS client library's COM type EApi.Head (the session object: open, close, queries, stored procedures); a plain class created with new, there is no COM here.
// A session is a MySqlConnector connection, in sql_mode=ORACLE, to the MariaDB database that stands in for
// the EDMS server (stubs/EdmsClient/delo.sql): the server is "host[:port]", the owner the database, and the
// user a login of that server that USER_CL.ORACLE_ID lists. OpenWithParams takes server and owner from
// office.ini (ServerName, Owner), found through the registry as the client finds it.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using MySqlConnector;

namespace EApi
{
    public class Head : BaseObject
    {
        // The card rights in the order of USER_CARD.FUNCLIST (the CardPermission values 0..20).
        private static readonly string[] RightNames = { "DELRC", "REGDOC", "EDITRC", "SEARCH", "REPORTS", "REMARKDOC", "BROWSEDOC",
            "BUNDLEDOC", "FORWARDRC", "E_MAIL", "W_DELO", "DEPOSIT", "ADDFILES", "READFILES", "UPDFILES", "DELFILES", "VIEWRESOL",
            "EDIT_REF_RUBRIC", "SEV", "EDIT_AR_RC_VALUE", "EDIT_REF_LINK" };

        private MySqlConnection _connection;

        public User UserInfo { get; set; }

        public bool OpenWithParams(string user, string password)
        {
            const string key = @"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo";
            string ini = Path.Combine(Convert.ToString(Registry.GetValue(key, "INI File Path", "")), Convert.ToString(Registry.GetValue(key, "INI File", "")));
            var values = (File.Exists(ini) ? File.ReadAllLines(ini) : new string[0]).Select(l => l.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2).GroupBy(p => p[0].Trim(), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First()[1].Trim(), StringComparer.OrdinalIgnoreCase);
            values.TryGetValue("ServerName", out string server);
            values.TryGetValue("Owner", out string owner);
            return OpenWithParamsEx(server, owner, user, password);
        }

        public bool OpenWithParamsEx(string server, string owner, string user, string password)
        {
            Close();
            bool opened = Run(() =>
            {
                string[] hostPort = (server ?? "").Split(':');
                var cs = new MySqlConnectionStringBuilder { Server = hostPort[0], Port = hostPort.Length > 1 ? uint.Parse(hostPort[1]) : 3306,
                    Database = owner, UserID = user, Password = password, CharacterSet = "utf8mb4", AllowUserVariables = true };
                _connection = new MySqlConnection(cs.ConnectionString);
                _connection.Open();
                Query("SET SESSION sql_mode = 'ORACLE'");
                DataTable u = Query("SELECT ISN_LCLASSIF, ORACLE_ID, CLASSIF_NAME, NOTE FROM USER_CL WHERE UPPER(ORACLE_ID) = UPPER(@p0) AND DELETED = 0", user);
                if (u.Rows.Count == 0)
                    throw new InvalidOperationException($"Пользователь {user} не зарегистрирован в СЭД.");
                var info = new User { Isn = Convert.ToInt32(u.Rows[0][0]), Id = Convert.ToString(u.Rows[0][1]), Name = Convert.ToString(u.Rows[0][2]), Depart = Convert.ToString(u.Rows[0][3]) };
                foreach (DataRow c in Query("SELECT D.ISN_NODE, UC.DUE, D.CLASSIF_NAME, UC.HOME_CARD, UC.FUNCLIST FROM USER_CARD UC JOIN DEPARTMENT D ON D.DUE = UC.DUE WHERE UC.ISN_LCLASSIF = @p0 ORDER BY D.ISN_NODE", info.Isn).Rows)
                {
                    var card = new UserCard { Main = Convert.ToInt32(c[3]) == 1, CardIndex = new CardIndex { Isn = Convert.ToInt32(c[0]), DCode = Convert.ToString(c[1]), Name = Convert.ToString(c[2]) } };
                    string funcList = Convert.ToString(c[4]);
                    for (int i = 0; i < RightNames.Length && i < funcList.Length; i++)
                        card.Rights[RightNames[i]] = funcList[i] == '1';
                    foreach (DataRow cab in Query("SELECT ISN_CABINET FROM CABINET WHERE DUE = @p0 ORDER BY ISN_CABINET", card.CardIndex.DCode).Rows)
                        card.CardIndex.Cab.Add(new Cabinet { Isn = Convert.ToInt32(cab[0]) });
                    info.Card.Add(card);
                }
                UserInfo = info;
            });
            if (!opened)
                Close();
            return opened;
        }

        public void Close()
        {
            _connection?.Dispose();
            _connection = null;
            UserInfo = null;
        }

        public ResultSet GetResultSet() => new ResultSet(this);

        public Criterion GetCriterion(string kind) => new Criterion(kind);

        public ADODB.Command GetProc(string name) => new ADODB.Command(name);

        /// <summary>
        /// Calls the procedure with the command's parameters bound by name (a parameter the procedure has and the
        /// command lacks is NULL; aContents is the content of the local file aFilename names, as the client sends it),
        /// and hands back the values of its INOUT parameters. Errors go to ErrCode/ErrText.
        /// </summary>
        public void ExecuteProc(ADODB.Command cmd) => Run(() =>
        {
            DataTable declared = Query("SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @p0 ORDER BY ORDINAL_POSITION", cmd.CommandText);
            var values = new List<object>();
            var args = new List<string>();
            var outs = new Dictionary<string, ADODB.Parameter>();
            string set = "";
            for (int i = 0; i < declared.Rows.Count; i++)
            {
                string name = Convert.ToString(declared.Rows[i][0]);
                ADODB.Parameter given = cmd.Parameters[name];
                values.Add(given != null ? given.Value : name == "aContents" && cmd.Parameters["aFilename"]?.Value is string file ? File.ReadAllBytes(file) : null);
                if (Convert.ToString(declared.Rows[i][1]) == "IN")
                {
                    args.Add("@p" + i);
                    continue;
                }
                set += $"SET @o{i} = @p{i}; ";
                args.Add("@o" + i);
                if (given != null)
                    outs["@o" + i] = given;
            }
            Query(set + $"CALL {cmd.CommandText}({string.Join(", ", args)})", values.ToArray());
            if (outs.Count > 0)
            {
                DataRow r = Query("SELECT " + string.Join(", ", outs.Keys)).Rows[0];
                foreach (var o in outs)
                    o.Value.Value = r[o.Key];
            }
        });

        /// <summary>Runs an SQL statement of the session, with @p0, @p1, ... bound to args, and returns its rows.</summary>
        internal DataTable Query(string sql, params object[] args)
        {
            lock (this)
            {
                if (_connection == null)
                    throw new InvalidOperationException("Сессия СЭД не открыта.");
                using (var cmd = new MySqlCommand(sql, _connection))
                using (var adapter = new MySqlDataAdapter(cmd))
                {
                    for (int i = 0; i < args.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                    var table = new DataTable();
                    adapter.Fill(table);
                    return table;
                }
            }
        }

        private bool Run(Action action)
        {
            try
            {
                action();
                ErrCode = 0;
                ErrText = null;
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex is MySqlException m ? m.Number : -1;
                ErrText = ex.Message;
                return false;
            }
        }
    }
}
