/*
 * Reads the Delo office ini, found through the registry, to set the database and login kind once
 * at type initialization, and offers helpers against the EOS Delo environment built on that state.
 * Those helpers check whether the COM objects load, test for a doc_rc row, open a card in the
 * client, and list the current user's cards. The static constructor must run FindOfficeIni before
 * ParseOfficeIni, because parsing reads the path the first step stores. ViewRc drives the client
 * through shared RawData keys and Notifications messages, in a fixed order of waits, key writes
 * and notifications.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using EOSENVIRONMENTLib;
using Microsoft.Win32;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DeloProvider.SqlQueries;

namespace DeloProvider
{
    [Obsolete("use provider")]
    public static partial class EosLogic
    {
        /// <summary>
        /// These three fields are set only from the static constructor. If the ini lacks a key, its
        /// enum field keeps the default value.
        /// </summary>
        private static string _officeIniPath;
        private static DatabaseKind _databaseType;
        private static LoginKind _loginType;
        
        /// <summary>
        /// Any exception here, such as a missing registry value or file, surfaces as
        /// TypeInitializationException and leaves every member of the class unusable for the rest
        /// of the process.
        /// </summary>
        static EosLogic()
        {
            ProcessOfficeIni();
        }

        public static string OfficeIniPath { get => _officeIniPath; }
        public static DatabaseKind DatabaseType { get => _databaseType; }
        public static LoginKind LoginType { get => _loginType; }

        [Obsolete("use dp")]
        public static bool IsDeloInstalled()
        {
            bool result = true;

            // Constructing both COM objects is the whole test. Any exception, of any type, yields
            // false.
            try
            {
                EApi.Head head = new EApi.Head();
                Notifications notify = new Notifications();
            }
            catch
            {
                result = false;
            }

            return result;
        }

        [Obsolete("Use DP")]
        public static bool IsRcExists(int isn)
        {
            bool result = false;

            try
            {
                // isn is an int, so the interpolated query holds only digits. Any failure, from
                // the query or the conversion, is swallowed and reports false.
                object res = ExecuteScalar($"select count (isn_doc) from doc_rc where isn_doc = {isn}", nameof(IsRcExists));

                int count = Convert.ToInt32(res);

                // Any nonzero count counts as existing, so a count of 2 returns true.
                result = count != 0;
            }
            catch
            {
            }

            return result;
        }

        [Obsolete("Use DP")]
        public static async Task<bool> IsRcExistsAsync(int isn)
        {
            dynamic res = await ExecuteScalarAsync($"select count (isn_doc) from doc_rc where isn_doc = {isn}", nameof(IsRcExistsAsync));

            int count = Convert.ToInt32(res);

            // Here only a count of exactly 1 returns true, so a count of 2 gives false, unlike the
            // synchronous check. Query exceptions propagate to the awaiting caller.
            return count == 1;
        }

        public static void ViewRcThreaded(int rcIsn)
        {
            // The task is not awaited, so the caller returns at once. ViewRc shows its own message
            // boxes from a thread-pool thread.
            Task.Run(() => ViewRc(rcIsn));
        }

        public static async Task ViewRcAsync(int rcIsn)
        {
            await Task.Run(() => ViewRc(rcIsn));
        }
        
        [Obsolete("use from dp")]
        public static void ViewRc(int rcIsn)
        {
            // The row check runs first, so the client is never woken for a card that no longer
            // exists.
            if (!IsRcExists(rcIsn))
            {
                MessageBox.Show("РК документа удалена в СЭД.", "Предупреждение", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            RawData rawData = new RawData();
            Notifications notification = new Notifications();

            try
            {
                bool wasOpened = false;

                // The notification and the one-second pause come before any key is read, giving a
                // running client time to publish DELO_OPEN.
                notification.Notify("w_opendelo", 0, 144, 1);
                Thread.Sleep(1000);

                // When DELO_OPEN is absent, the shared keys are cleared and the client is
                // launched. The loop then polls every 100 ms until the client writes at least one
                // key.
                if (!rawData.KeyExists("DELO_OPEN"))
                {
                    rawData.Clear();

                    rawData.OpenDELO();

                    while (rawData.GetKeysCount() == 0)
                    {
                        Thread.Sleep(100);
                    }

                    wasOpened = true;
                }

                if (wasOpened)
                {
                    // A freshly launched client gets an extra 3 seconds before its keys are
                    // checked again.
                    Thread.Sleep(3000);
                }

                // If DELO_OPEN is still absent here, the method returns without pushing anything
                // and shows no message.
                if (rawData.KeyExists("DELO_OPEN"))
                {
                    if (rawData.KeyExists("ISN_OBJ"))
                    {
                        // The old ISN_OBJ is dropped first, so only the new card number is present
                        // when the following notification fires.
                        rawData.DropKey("ISN_OBJ");
                    }

                    rawData.PushValue("ISN_OBJ", Convert.ToString(rcIsn));

                    // This notification must follow PushValue, since it prompts the client to act
                    // on ISN_OBJ.
                    notification.Notify("w_opendelo", 0, 148, -1);
                }

            }
            catch (Exception exception)
            {
                MessageBox.Show("Ошибка при открытии РК: " + exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        internal static void ProcessOfficeIni()
        {
            _officeIniPath = FindOfficeIni();

            ParseOfficeIni();
        }
        
        internal static string FindOfficeIni()
        {
            // Both values come from HKLM. If either is missing it is null, and Path.Combine throws
            // ArgumentNullException, which aborts type initialization.
            string officeIniPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo", "INI File Path", null);
            string officeIniFile = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo", "INI File", null);

            return Path.Combine(officeIniPath, officeIniFile);
        }

        [Obsolete]
        internal static void ParseOfficeIni()
        {
            // Every line is checked, so a later matching line overrides an earlier one. A matching
            // line without '=' has no second part, and indexing it throws.
            string[] lines = File.ReadAllLines(OfficeIniPath);

            for (int i = 0; i < lines.Length; i++)
            {
                var lineParts = lines[i].Split('=');

                // The key match is a prefix test that ignores case. For example, "DBMSType = 1"
                // splits into "DBMSType " and " 1", trims to "1" and gives MSSQL; any other value
                // gives ORACLE.
                if(lineParts[0].TrimStart().StartsWith("DBMSType", StringComparison.OrdinalIgnoreCase))
                    _databaseType = lineParts[1].Trim() == "1" ? DatabaseKind.MSSQL : DatabaseKind.ORACLE;

                // The value is lowered before the test, so "HEX" or "Hex" selects Classic.
                // Anything else selects Domain.
                if (lineParts[0].TrimStart().StartsWith("LoggingType", StringComparison.OrdinalIgnoreCase))
                    _loginType = lineParts[1].Trim().ToLower().Contains("hex") ? LoginKind.Classic : LoginKind.Domain;
            }
        }

        [Obsolete("Use provider")]
        public static void ExtractServerAndOwnerFromOfficeIni2(ref string server, ref string owner)
        {
            // Encoding.Default reads the file in the system ANSI code page. When a key is absent,
            // the ref arguments keep the values the caller passed in.
            var lines = File.ReadAllLines(OfficeIniPath, Encoding.Default);

            foreach (var line in lines)
            {
                if (line.StartsWith("ServerName=", StringComparison.OrdinalIgnoreCase))
                {
                    var serverInfo = line.Split('=');

                    if (serverInfo.Length == 1)
                        throw new Exception("В Office.ini не задан сервер");

                    if (string.IsNullOrEmpty(serverInfo[1]))
                        throw new Exception("В Office.ini не задан сервер");

                    // Only the text between the first and second '=' is kept, so "ServerName=a=b"
                    // yields "a". The first matching line wins because of the break.
                    server = serverInfo[1];
                    break;
                }
            }

            foreach (var line in lines)
            {
                if (line.StartsWith("Owner=", StringComparison.OrdinalIgnoreCase))
                {
                    var ownerinfo = line.Split('=');

                    if (ownerinfo.Length == 1)
                        throw new Exception("В Office.ini не задан владелец БД");

                    if (string.IsNullOrEmpty(ownerinfo[1]))
                        throw new Exception("В Office.ini не задан владелец БД");

                    owner = ownerinfo[1];
                    break;
                }
            }
        }

        [Obsolete]
        public static void ExtractServerAndOwnerFromOfficeIni(out string server, out string owner)
        {
            // Both outputs start as null, so a missing key returns null instead of throwing. An
            // empty value still throws.
            server = null;
            owner = null;

            var lines = File.ReadAllLines(OfficeIniPath, Encoding.Default);

            foreach (var line in lines)
            {
                if (line.StartsWith("ServerName=", StringComparison.OrdinalIgnoreCase))
                {
                    var serverInfo = line.Split('=');

                    if (serverInfo.Length == 1)
                        throw new Exception("В Office.ini не задан сервер");

                    if (string.IsNullOrEmpty(serverInfo[1]))
                        throw new Exception("В Office.ini не задан сервер");

                    server = serverInfo[1];
                    break;
                }
            }

            foreach (var line in lines)
            {
                if (line.StartsWith("Owner=", StringComparison.OrdinalIgnoreCase))
                {
                    var ownerinfo = line.Split('=');

                    if (ownerinfo.Length == 1)
                        throw new Exception("В Office.ini не задан владелец БД");

                    if (string.IsNullOrEmpty(ownerinfo[1]))
                        throw new Exception("В Office.ini не задан владелец БД");

                    owner = ownerinfo[1];
                    break;
                }
            }
        }

        [Obsolete]
        public static void ExtractServerAndOwnerFromOfficeIni(string p, out string server, out string owner)
        {
            // This overload reads from OfficeIniPath, with the same null defaults and the same
            // first-match and empty-value rules as the overload above.
            server = null;
            owner = null;

            var lines = File.ReadAllLines(OfficeIniPath, Encoding.Default);

            foreach (var line in lines)
            {
                if (line.StartsWith("ServerName=", StringComparison.OrdinalIgnoreCase))
                {
                    var serverInfo = line.Split('=');

                    if (serverInfo.Length == 1)
                        throw new Exception("В Office.ini не задан сервер");

                    if (string.IsNullOrEmpty(serverInfo[1]))
                        throw new Exception("В Office.ini не задан сервер");

                    server = serverInfo[1];
                    break;
                }
            }

            foreach (var line in lines)
            {
                if (line.StartsWith("Owner=", StringComparison.OrdinalIgnoreCase))
                {
                    var ownerinfo = line.Split('=');

                    if (ownerinfo.Length == 1)
                        throw new Exception("В Office.ini не задан владелец БД");

                    if (string.IsNullOrEmpty(ownerinfo[1]))
                        throw new Exception("В Office.ini не задан владелец БД");

                    owner = ownerinfo[1];
                    break;
                }
            }
        }

        internal static string GetSysVersion()
        {
            object res = ExecuteScalar("SELECT SYS_VERSION FROM DELO_OWNER", nameof(GetSysVersion));

            string sysVerResult = Convert.ToString(res);

            // Convert.ToString turns null or DBNull into an empty string. That case becomes
            // "-1.-1", so callers get a dotted pair instead of an empty string.
            if (string.IsNullOrEmpty(sysVerResult))
                sysVerResult = "-1.-1";

            return sysVerResult;
        }

        public static List<CardModel> GetAvailableCards()
        {
            var result = new List<CardModel>();

            // Each card in the logged-in user's info becomes one CardModel, in enumeration order.
            foreach (dynamic card in HeadWrapper.HeadLink.UserInfo.Card)
            {
                EApi.UserCard oCard = card;

                CardModel newCard = new CardModel(oCard.CardIndex);

                var permissionCollection = new List<CardPermission>();

                // Every CardPermission name is used as an indexer key on the card. Each name the
                // card reports as true is parsed back into the enum and added, so the array
                // follows the enum's declared name order.
                var permisions = Enum.GetNames(typeof(CardPermission));

                foreach (string perm in permisions)
                {
                    if (Convert.ToBoolean(oCard[perm]))
                    {
                        CardPermission permission = (CardPermission)Enum.Parse(typeof(CardPermission), perm, true);
                        permissionCollection.Add(permission);
                    }
                }

                newCard._permissions = permissionCollection.ToArray();

                result.Add(newCard);
            }

            return result;
        }

        internal static CardModel GetMainCard()
        {
            foreach (dynamic card in HeadWrapper.HeadLink.UserInfo.Card)
            {
                EApi.UserCard oCard = card;

                // The first card flagged Main whose CardIndex is an EApi.CardIndex is returned. A
                // Main card with any other index type is skipped, and null comes back when no card
                // qualifies.
                if (Convert.ToBoolean(oCard.Main))
                {
                    if (oCard.CardIndex is EApi.CardIndex index)
                    {
                        CardModel ccard = new CardModel(index);
                        return ccard;
                    }
                }
            }

            return null;
        }
    }
}
