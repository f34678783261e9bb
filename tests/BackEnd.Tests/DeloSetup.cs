using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DeloProvider;
using Microsoft.Win32;
using MySqlConnector;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>The tests that use the EDMS stand-in database, the registry values and HeadWrapper's one session run one at a time.</summary>
    [CollectionDefinition("Delo", DisableParallelization = true)]
    public class DeloCollection
    {
    }

    /// <summary>
    /// Points the code at the EDMS stand-in as its setup would: the registry values EosLogic reads, an office.ini
    /// (DBMSType=2, Oracle) naming the MariaDB server and database of stubs/EdmsClient/delo.env, and the rows a session needs.
    /// </summary>
    public static class DeloSetup
    {
        public static readonly Dictionary<string, string> Settings = ReadSettings();
        public static string Server => Settings["DELO_DB_HOST"] + ":" + Settings["DELO_DB_PORT"];
        public static string Owner => Settings["DELO_DB_NAME"];
        public static string User => Settings["DELO_DB_USER"];
        public static string Password => Settings["DELO_DB_PASS"];

        private static Dictionary<string, string> ReadSettings()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "EdmsClient", "delo.env")))
                dir = dir.Parent;
            return File.ReadAllLines(Path.Combine(dir.FullName, "stubs", "EdmsClient", "delo.env")).Where(l => l.StartsWith("DELO_"))
                .Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => Environment.GetEnvironmentVariable(p[0]) ?? p[1]);
        }

        /// <summary>Runs SQL on the stand-in database, @p0, @p1, ... bound to args; returns the first column of the rows.</summary>
        public static List<object> Sql(string sql, params object[] args)
        {
            var cs = new MySqlConnectionStringBuilder { Server = Settings["DELO_DB_HOST"], Port = uint.Parse(Settings["DELO_DB_PORT"]), Database = Owner,
                UserID = User, Password = Password, CharacterSet = "utf8mb4" };
            using (var connection = new MySqlConnection(cs.ConnectionString))
            using (var cmd = new MySqlCommand(sql, connection))
            {
                connection.Open();
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, args[i]);
                var result = new List<object>();
                using (var reader = cmd.ExecuteReader())
                    do
                        while (reader.Read())
                            result.Add(reader.GetValue(0));
                    while (reader.NextResult());
                return result;
            }
        }

        /// <summary>
        /// Empties the stand-in database and writes the registry values and office.ini; then the user (ISN 1, the
        /// database login) with the home card 0.1. "Канцелярия" (all rights, home cabinet 11) and the card 0.2. "Отдел кадров".
        /// </summary>
        public static void Reset()
        {
            HeadWrapper.Disconnect();
            string dir = Path.Combine(Path.GetTempPath(), "delo-ini");
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "office.ini"), new[] { "[Server]", "ServerName=" + Server, "Owner=" + Owner, "DBMSType=2", "LoggingType=v8Hex" });
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo", "INI File Path", dir);
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo", "INI File", "office.ini");
            EosLogic.ProcessOfficeIni();
            foreach (object table in Sql("SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_TYPE = 'BASE TABLE'"))
                Sql($"DELETE FROM `{table}`");
            Sql("INSERT INTO DELO_OWNER VALUES ('ДЕЛО', '15.3');" +
                "INSERT INTO USER_CL (ISN_LCLASSIF, ORACLE_ID, CLASSIF_NAME, NOTE) VALUES (1, @p0, 'Иванов И.И.', 'Канцелярия');" +
                "INSERT INTO DEPARTMENT (ISN_NODE, ISN_HIGH_NODE, IS_NODE, CLASSIF_NAME, DUE, CARD_FLAG, SURNAME, DEPARTMENT_DUE) VALUES " +
                "(0, NULL, 0, 'Организация', '0.', 0, NULL, '0.'), (101, 0, 0, 'Канцелярия', '0.1.', 1, NULL, '0.1.'), (102, 0, 0, 'Отдел кадров', '0.2.', 1, NULL, '0.2.')," +
                "(103, 101, 1, 'Петров П.П.', '0.1.3.', 0, 'Петров П.П.', '0.1.');" +
                "INSERT INTO USER_CARD VALUES (1, '0.1.', 1, '111111111111111111111'), (1, '0.2.', 0, '000000000010000000000');" +
                "INSERT INTO CABINET VALUES (10, '0.1.', 'Кабинет 10'), (11, '0.1.', 'Кабинет 11'), (20, '0.2.', 'Кабинет 20');" +
                "INSERT INTO USER_CABINET VALUES (10, 1, 0), (11, 1, 1)", User);
        }

        /// <summary>Resets the database and logs in through DeloProviderMgr as the front end does, with office.ini.</summary>
        public static async Task<IDeloProvider> LoginAsync()
        {
            Reset();
            IDeloProvider provider = DeloProviderMgr.GetProvider(DeloApiKind.EAPI);
            await provider.LoginAsync(new[] { "True", null, null, User, Password });
            return provider;
        }

        /// <summary>Runs the call; once a dialog is up, act works it (from the dialog's own thread) as a user would.</summary>
        public static async Task<T> WithDialog<T>(Func<Task<T>> call, Action<Form> act)
        {
            int ticks = 0;
            Exception error = null;
            using (new System.Threading.Timer(_ =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                // A dialog that act leaves open is closed a few seconds later, so the test fails instead of hanging.
                int tick = Interlocked.Increment(ref ticks);
                if (tick == 1 || tick > 20)
                    form.BeginInvoke(new Action(() =>
                    {
                        try { if (tick == 1) act(form); else form.Close(); }
                        catch (Exception ex) { error = ex; form.Close(); }
                    }));
            }, null, 300, 300))
            {
                T result = await call();
                return error == null ? result : throw error;
            }
        }
    }
}
