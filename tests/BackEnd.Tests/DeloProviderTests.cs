/*
 * Tests the Delo provider library: office.ini parsing and its lookup through the registry, small
 * helpers, the WinForms selector dialogs, and, against the database DeloSetup logs into, the EAPI
 * provider, stored procedures, SQL queries and caches. LoginWithCardsAsync logs in and inserts two
 * registration cards, 1001 incoming and 1002 outgoing, with groups, correspondents, files,
 * signatures, rubrics, journals and addressees, and most provider tests start from it. Dialogs are
 * driven either by RunDialog or by DeloSetup.WithDialog: a WinForms timer waits for the modal
 * form, works its tree and accept button as a user would, and closes the form if it stays up. The
 * test that writes the registry saves the old values and puts them back in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DeloProvider;
using Microsoft.Win32;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The Delo collection groups these tests, which share registry values, HeadWrapper and
    /// EosLogic statics, and the database.
    /// </summary>
    [Collection("Delo")]
    public class DeloProviderTests
    {
        public DeloProviderTests()
        {
            // Under Mono a dialog leaves a WinForms SynchronizationContext on the pool thread that showed it; an await
            // that later runs there posts to a message loop that has ended, and the test hangs. The dialogs install none.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        /// <summary>
        /// The key under which EosLogic reads the office.ini folder and file name values.
        /// </summary>
        private const string DeloKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo";

        /// <summary>
        /// Writes a small office.ini whose values the parser test expects to map to an Oracle
        /// database and a classic login, and returns its full path; the folder is created first so
        /// the write cannot fail.
        /// </summary>
        private static string WriteOfficeIni(string dir)
        {
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "office.ini"), new[] {
                "[Server]", "ServerName=srv1", "Owner=delo_owner", "DBMSType=2",
                "LoggingType=v8Hex", "LogId=", "LogPassword=secret" });
            return Path.Combine(dir, "office.ini");
        }

        [Fact]
        public void OfficeIniParser_ReadsServerOwnerDbmsAndLogin()
        {
            // A fresh GUID folder keeps repeated runs from sharing the file.
            var ini = OfficeIniParser.Parse(WriteOfficeIni(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
            Assert.Equal("srv1", ini.ServerName);
            Assert.Equal("delo_owner", ini.Owner);
            Assert.Equal(DatabaseKind.ORACLE, ini.DBMSType);
            Assert.Equal(LoginKind.Classic, ini.LoggingType);
            Assert.False(ini.PredefinedUser);
            Assert.True(ini.PredefinedPass);
        }

        [Fact]
        public void EosLogic_FindsOfficeIniThroughRegistryAndParsesIt()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            WriteOfficeIni(dir);
            // A second LoggingType line is appended, so the test shows which of two duplicate keys
            // the parser keeps.
            File.AppendAllLines(Path.Combine(dir, "office.ini"), new[] { "LoggingType=domain" });
            // The present registry values are saved so that finally can restore them; null means
            // the value did not exist.
            var oldPath = Registry.GetValue(DeloKey, "INI File Path", null);
            var oldFile = Registry.GetValue(DeloKey, "INI File", null);
            try
            {
                Registry.SetValue(DeloKey, "INI File Path", dir);
                Registry.SetValue(DeloKey, "INI File", "office.ini");
                // ProcessOfficeIni joins the two registry values into the file path and parses
                // that file into EosLogic's statics.
                EosLogic.ProcessOfficeIni();
                Assert.Equal(Path.Combine(dir, "office.ini"), EosLogic.OfficeIniPath);
                Assert.Equal(DatabaseKind.ORACLE, EosLogic.DatabaseType);
                // The later LoggingType line wins.
                Assert.Equal(LoginKind.Domain, EosLogic.LoginType);
                // Server and owner are read out of the same parsed file.
                EosLogic.ExtractServerAndOwnerFromOfficeIni(out string server, out string owner);
                Assert.Equal(("srv1", "delo_owner"), (server, owner));
            }
            finally
            {
                // Opened writable: a value that did not exist before is deleted, otherwise its old
                // content is written back.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EOS\Delo", true))
                {
                    if (oldPath == null) key.DeleteValue("INI File Path", false); else key.SetValue("INI File Path", oldPath);
                    if (oldFile == null) key.DeleteValue("INI File", false); else key.SetValue("INI File", oldFile);
                }
                // The restored ini is parsed again only when both old values existed, so
                // EosLogic's statics end up describing the machine's own setup rather than the
                // temporary file.
                if (oldPath != null && oldFile != null)
                    EosLogic.ProcessOfficeIni();
            }
        }

        [Fact]
        public void GetOrgNameWithoutNonActivePrefix_DropsMarkCaseInsensitively()
        {
            // Surrounding spaces go as well, while a bracketed note other than the inactive mark
            // stays in the name.
            Assert.Equal("ООО Ромашка", ServiceFuncs.GetOrgNameWithoutNonActivePrefix(" ООО Ромашка (НЕАКТИВЕН) "));
            Assert.Equal("ООО Ромашка (филиал)", ServiceFuncs.GetOrgNameWithoutNonActivePrefix("ООО Ромашка (филиал)"));
        }

        [Fact]
        public void PGFormatValue_CutsStringsAndMasksDates()
        {
            // The length argument cuts a string to at most that many characters; without it the
            // string stays whole.
            Assert.Equal("abcd", PG.FormatValue("abcdef", 4));
            Assert.Equal("abcdef", PG.FormatValue("abcdef"));
            // Null and default(DateTime) both become DBNull.Value, so neither one is written as a
            // real value.
            Assert.Equal(DBNull.Value, PG.FormatValue(null));
            // A date is formatted with the mask given as the third argument.
            Assert.Equal("2024.05.06", PG.FormatValue(new DateTime(2024, 5, 6), 0, "yyyy.MM.dd"));
            Assert.Equal(DBNull.Value, PG.FormatValue(default(DateTime), 0, "yyyy.MM.dd"));
        }

        [Fact]
        public void CardModel_GotPermissions_NeedsEveryRequestedRight()
        {
            // The permissions are set straight on the card's fields rather than read from the
            // database.
            var card = new CardModel(5, "0.1.", "Канцелярия");
            card._permissions = new[] { CardPermission.DEPOSIT, CardPermission.READFILES };
            card._permissionsG = new[] { FuncList._12_Опись_дел };
            // Every right passed must be in the list: DEPOSIT and READFILES both are, ADDFILES is
            // not, so the second call gives false.
            Assert.True(card.GotPermissions(CardPermission.DEPOSIT, CardPermission.READFILES));
            Assert.False(card.GotPermissions(CardPermission.DEPOSIT, CardPermission.ADDFILES));
            Assert.True(card.GotPermissions(FuncList._12_Опись_дел));
            Assert.False(card.GotPermissions(FuncList._13_Добавлять_файлы));
        }

        [Fact]
        public void CitizenViewModel_GetFioArr_SplitsOnRunsOfSpaces()
        {
            // Runs of spaces and the trailing space leave no empty parts.
            var citizen = new CitizenViewModel(1, "Иванов   Иван  Иванович ", null, null, null, null, null, null);
            Assert.Equal(new[] { "Иванов", "Иван", "Иванович" }, citizen.GetFioArr());
        }

        [Fact]
        public void JsonProcessor_FindFirstValue_TakesFirstLeafInDocumentOrder()
        {
            // The first leaf in document order wins; here it is the string inside the items array.
            Assert.Equal("1", JsonProcessor.FindFirstValue("{\"data\":{\"docDefaultValuesPg\":{\"items\":[{\"value\":\"1\"}]}}}"));
            // An empty array gives nothing, so the search moves on to the next property and
            // returns the number 3 as a long.
            Assert.Equal(3L, JsonProcessor.FindFirstValue("{\"data\":{\"a\":{\"items\":[]},\"b\":{\"totalCount\":3}}}"));
            // A null node, or nothing but empty arrays, gives null.
            Assert.Null(JsonProcessor.FindFirstValue("{\"data\":{\"getDocgroupCl\":null}}"));
            Assert.Null(JsonProcessor.FindFirstValue("{\"data\":{\"items\":[]}}"));
        }

        /// <summary>
        /// Shows the dialog modally and, once it is up, lets act work its controls as a user would.
        /// </summary>
        private static DialogResult RunDialog(Form dialog, Action<TreeView, Button> act)
        {
            // Ticks are counted only after the dialog is visible: the first runs act, the next
            // ones wait, and the twenty-first (about four seconds in) closes the dialog so a
            // missed click cannot hang the test.
            var ticks = 0;
            using (var timer = new Timer { Interval = 200 })
            {
                // The timer fires on the message loop that ShowDialog pumps on this thread, so act
                // works the controls on the thread that owns them.
                timer.Tick += (s, e) =>
                {
                    if (!dialog.Visible) return;
                    if (++ticks == 1) act(dialog.Controls.OfType<TreeView>().Single(), (Button)dialog.AcceptButton);
                    else if (ticks > 20) dialog.Close();
                };
                timer.Start();
                // ShowDialog blocks until act accepts or the timer closes the form; the result
                // tells which of the two happened.
                return dialog.ShowDialog();
            }
        }

        [Fact]
        public void ClassifTreeSelectorDialog_LeafKind_AcceptsOnlyLeaves()
        {
            // The root names itself as its parent, as an unfilled isnHighNode gives 0.
            var dialog = new ClassifTreeSelectorDialog(new IClassifTree[] {
                new DpDocGroup(0, 0, false, "0.", "Все группы"),
                new DpDocGroup(1, 0, false, "0.1.", "Обращения"),
                new DpDocGroup(2, 1, true, "0.1.2.", "Жалоба") }, ItemTypeKind.Leaf);
            // Records whether accept is enabled while an inner node is selected, checked before
            // moving down to the leaf.
            bool? acceptOnNode = null;
            var result = RunDialog(dialog, (tree, accept) =>
            {
                // The single root has the group node as its first child, and that node's first
                // child is the leaf.
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single().Nodes[0];
                acceptOnNode = accept.Enabled;
                tree.SelectedNode = tree.SelectedNode.Nodes[0];
                accept.PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.False(acceptOnNode);
            Assert.Equal(2, dialog.SelectedItem.Isn);
        }

        [Fact]
        public void NomenklSelectorDialog_HidesDeletedDepartmentsAndReturnsTheCase()
        {
            // One active department holding a 2024 case, and one deleted department holding an
            // older case.
            var top = new DepartmentModelSS("Управление", 1, 0, "0.1.", false) { HasChild = true };
            var gone = new DepartmentModelSS("Старый отдел", 2, 1, "0.1.2.", true);
            var orders = new NomenclModel(10, "Приказы", 2024, null, "0.1.", "01-01", "", 1);
            top.NomenclList.Add(orders);
            gone.NomenclList.Add(new NomenclModel(11, "Письма", 2020, 2021, "0.1.2.", "02-01", "", 0));
            var dialog = new NomenklSelectorDialog(new[] { top, gone });
            string[] shown = null, withDeleted = null;
            var result = RunDialog(dialog, (tree, accept) =>
            {
                // Children of the root before the check box for deleted departments is ticked.
                shown = tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                // Ticking the only check box adds the deleted department to the tree, ahead of the
                // case.
                dialog.Controls.OfType<CheckBox>().Single().Checked = true;
                withDeleted = tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                // The case node is picked as the only child whose Tag is set.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Tag != null);
                accept.PerformClick();
            });
            // A case node shows @, the index, the name and the year in brackets.
            Assert.Equal(new[] { "@ 01-01 Приказы (2024)" }, shown);
            Assert.Equal(new[] { "Старый отдел", "@ 01-01 Приказы (2024)" }, withDeleted);
            Assert.Equal(DialogResult.OK, result);
            // The very model object given to the dialog comes back, not a copy.
            Assert.Same(orders, dialog.SelectedNomenclature);
        }

        /// <summary>Logs in on the stand-in and inserts two cards (incoming 1001, outgoing 1002) with what hangs on them.</summary>
        internal static async Task<IDeloProvider> LoginWithCardsAsync()
        {
            // Logs in first; the rows below then go straight into the database through
            // DeloSetup.Sql.
            IDeloProvider dp = await DeloSetup.LoginAsync();
            // Groups 201 and 203 under root 200; security levels 1 and 2; two delivery ways; two
            // organizations under root 299, the first with contacts 400 and 401; card 1001 of kind
            // 1 and card 1002 of kind 3; three correspondent rows for 1001; attributes numInKeep
            // and noteInInven on group 201; two link kinds that name each other as pair; rubrics
            // 501 and 502; citizens 600 to 602, two of them authors of 1001; cases 700 and 701 in
            // journals; a signer and two sends for 1002, the second to citizen 600; group
            // defaults; sign kinds; and two files of 1001, the first with two signatures and the
            // second with no content.
            DeloSetup.Sql(
                "INSERT INTO DOCGROUP_CL (ISN_NODE, ISN_HIGH_NODE, DUE, IS_NODE, CLASSIF_NAME, RC_TYPE) VALUES (200, NULL, '0.', 0, 'Все', 0), (201, 200, '0.1.', 1, 'Входящие', 1), (203, 200, '0.3.', 1, 'Исходящие', 3);" +
                "INSERT INTO SECURITY_CL (SECURLEVEL, GRIF_NAME) VALUES (1, 'Общий'), (2, 'ДСП');" +
                "INSERT INTO DELIVERY_CL (ISN_LCLASSIF, CLASSIF_NAME) VALUES (1, 'Почта'), (2, 'Курьер');" +
                "INSERT INTO ORGANIZ_CL (ISN_NODE, ISN_HIGH_NODE, DUE, IS_NODE, CLASSIF_NAME, CLASSIF_NAME_SEARCH, FULLNAME, INN, ZIPCODE) VALUES (299, 299, '0.', 0, 'Организации', NULL, NULL, NULL, NULL), (300, 299, '0.5.', 1, 'ООО Ромашка', 'ООО РОМАШКА', 'Общество Ромашка', '190000001', '220000'), (301, 299, '0.6.', 1, 'ОАО Лютик', 'ОАО ЛЮТИК', 'Общество Лютик', '190000002', '220001');" +
                "INSERT INTO CONTACT (ISN_CONTACT, ISN_ORGANIZ, ORDERNUM, SURNAME, DUTY) VALUES (400, 300, 1, 'Сидоров С.С.', 'директор'), (401, 300, 2, 'Козлов К.К.', 'бухгалтер');" +
                "INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, DUE_CARD, DUE_DOCGROUP, FREE_NUM, DOC_DATE, ANNOTAT, SECURLEVEL, ISN_DELIVERY) VALUES (1001, 1, '0.1.', '0.1.', '1/24', '2024-05-06', 'О поставке', 1, 1), (1002, 3, '0.1.', '0.3.', '2/24', '2024-05-07', 'Ответ', 2, NULL);" +
                "INSERT INTO REF_CORRESP (ISN_DOC_INP, ORDERNUM, CORRESP_KIND, DUE_ORGANIZ, CORRESP_SIGN, CORRESP_NUM, ANNOTAT) VALUES (1001, 1, 1, '0.5.', 'Сидоров С.С.', '15', 'Письмо'), (1001, 1, 2, '0.6.', 'Петров', 'К-5', 'Сопроводительное'), (1001, 2, 2, '0.5.', 'Козлов', 'К-6', 'Приложение');" +
                "INSERT INTO AR_DESCRIPT VALUES (1, 'numInKeep', 'Номер в деле'), (2, 'noteInInven', 'Примечание в описи'); INSERT INTO AR_DOCGROUP VALUES (201, 1), (201, 2);" +
                "INSERT INTO LINK_CL (ISN_LCLASSIF, CLASSIF_NAME, ISN_PARE_LINK) VALUES (1, 'Ответ на', 2), (2, 'Ответом является', 1);" +
                "INSERT INTO RUBRIC_CL (ISN_NODE, ISN_HIGH_NODE, DUE, IS_NODE, CLASSIF_NAME, RUBRIC_CODE) VALUES (0, NULL, '0.', 0, 'Корень', NULL), (500, 0, '0.1.', 0, 'Рубрики', 'R'), (501, 500, '0.1.1.', 1, 'Поставки', 'R1'), (502, 500, '0.1.2.', 1, 'Оплата', 'R2');" +
                "INSERT INTO REF_RUBRIC VALUES (1001, 501), (1001, 502);" +
                "INSERT INTO CITIZEN (ISN_CITIZEN, CITIZEN_SURNAME, CITIZEN_SURNAME_SEARCH, CITIZEN_CITY, E_MAIL) VALUES (600, 'Иванов Иван', 'ИВАНОВ ИВАН', 'Минск', 'i@a.by'), (601, 'Иванова Анна', 'ИВАНОВА АННА', 'Брест', NULL), (602, 'Смирнов Олег', 'СМИРНОВ ОЛЕГ', 'Гродно', NULL);" +
                "INSERT INTO REF_LETTER VALUES (1001, 1, 600), (1001, 2, 601);" +
                "INSERT INTO NOMENKL_CL (ISN_LCLASSIF, CLASSIF_NAME, YEAR_NUMBER, DUE, NOM_NUMBER, E_DOCUMENT) VALUES (700, 'Переписка', 2024, '0.1.', '01-01', 1), (701, 'Приказы', 2024, '0.1.', '01-02', 0);" +
                "INSERT INTO JOURNAL (ISN_DOC, KIND_DOC, ISN_NOMENC, OWNER_FLAG, NOTE) VALUES (1001, 1, 700, 1, 'в дело'), (1001, 1, 701, 0, 'копия'), (1002, 3, 700, 1, NULL);" +
                "INSERT INTO DOC_SIGN (ISN_DOC, DUE_PERSON) VALUES (1002, '0.1.3.');" +
                "INSERT INTO REF_SEND (ISN_REF_SEND, ISN_REF_DOC, ISN_DELIVERY, SEND_DATE, DUE_ORGANIZ, ISN_CONTACT, REG_N) VALUES (800, 1002, 1, '2024-05-08', '0.5.', 400, 'В-1'), (801, 1002, 2, '2024-05-09', NULL, NULL, 'В-2');" +
                "UPDATE REF_SEND SET ISN_CITIZEN = 600 WHERE ISN_REF_SEND = 801;" +
                "INSERT INTO DOC_DEFAULT VALUES ('docwho_m', 'Автор обязателен'), ('ISN_CARD_REG_FORWARD_W', 'Пересылка');" +
                "INSERT INTO DOC_DEFAULT_VALUE VALUES ('docwho_m', 201, '1'), ('ISN_CARD_REG_FORWARD_W', 201, '1'), ('docwho_m', 203, '0');" +
                "INSERT INTO SIGN_KIND_CL VALUES (1, 'Подпись', 'Подписано', 1), (2, 'Виза', 'Согласовано', 2);" +
                "INSERT INTO REF_FILE (ISN_REF_FILE, ISN_REF_DOC, ORDERNUM, DESCRIPTION, NAME, FILESIZE, INS_DATE, CONTENTS) VALUES (900, 1001, 1, 'Письмо', 'letter.txt', 5, '2024-05-06', 'hello'), (901, 1001, 2, 'Скан', 'scan.pdf', 3, '2024-05-06', NULL);" +
                "INSERT INTO REF_FILE_EDS (ISN_REF_FILE, ISN_SIGN_KIND, CERTIFICATE_OWNER, EDS_BODY_BLOB) VALUES (900, 1, 'Сидоров С.С.', 'sig-1'), (900, 2, 'Козлов К.К.', 'sig-2');");
            return dp;
        }

        [Fact]
        public async Task Login_ReadsUserCardsAndHomeCabinet_WrongPasswordFails()
        {
            // A plain login reads the user, the main card and the home cabinet into HeadWrapper.
            IDeloProvider dp = await DeloSetup.LoginAsync();
            Assert.Equal("Иванов И.И.", HeadWrapper.ActiveUser.Name);
            Assert.Equal("0.1.", HeadWrapper.ActiveUserMainCard.DCode);
            // Only the two cards that have W_DELO, in this order; the last card lacks DEPOSIT.
            Assert.Equal(new[] { "Канцелярия", "Отдел кадров" }, HeadWrapper.AvailableCards.Where(c => c.Permissions.Contains(CardPermission.W_DELO)).Select(c => c.Name));
            Assert.DoesNotContain(CardPermission.DEPOSIT, HeadWrapper.AvailableCards.Last().Permissions);
            // Cabinet 11 is also the one the stored-procedure tests pass for this user.
            Assert.Equal(11, dp.IsnOfMainCabinetOfMainCardOfCurrentUser);
            await dp.DisconnectAsync();
            var other = DeloProviderMgr.GetProvider(DeloApiKind.EAPI);
            // A new EAPI provider with a wrong password must throw Access denied and leave no
            // active user.
            var error = await Assert.ThrowsAsync<Exception>(() => other.LoginAsync("True", null, null, DeloSetup.User, "wrong"));
            Assert.Contains("Access denied", error.Message);
            Assert.Null(HeadWrapper.ActiveUser);
            // The provider's cards come with the document groups the user may register in.
            DeloSetup.Sql("INSERT INTO DOCGROUP_CL (ISN_NODE, ISN_HIGH_NODE, DUE, IS_NODE, CLASSIF_NAME, RC_TYPE) VALUES (201, NULL, '0.1.', 1, 'Входящие', 1);" +
                "INSERT INTO USER_CARD_DOCGROUP VALUES (1, '0.1.', '0.1.', 1, 1)");
            // Logging in again after the group rows exist makes the card come with that group.
            await other.LoginAsync("True", null, null, DeloSetup.User, DeloSetup.Password);
            var card = Assert.Single(other.AvailableCards, c => c.Card.DCode == "0.1.");
            Assert.Equal(new[] { "Входящие" }, card.DocGroups.Select(d => d.Name));
        }

        [Fact]
        public async Task CardQueries_KindExistenceFlatCardAndError()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            // Existence is checked in both the sync and the async form; card 1003 was never
            // inserted.
            Assert.True(dp.IsRcExists(1001));
            Assert.True(await dp.IsRcExistsAsync(1002));
            Assert.False(await dp.IsRcExistsAsync(1003));
            Assert.Equal(RcType.Исходящий, await dp.GetRcTypeAsync(1002));
            // ExecuteScalarAsync converts the count to the long asked for.
            Assert.Equal(2L, await dp.ExecuteScalarAsync<long>("select count(*) from DOC_RC where KIND_DOC in (1, 3)"));
            DpFlatRc flat = await dp.GetFlatRcAsync(1001);
            // Number, contents, card due and date are read from the DOC_RC row.
            Assert.Equal(("1/24", "О поставке", "0.1.", new DateTime(2024, 5, 6)), (flat.RegNumber, flat.Contents, flat.CardRegDue, flat.RegDate));
            // The AddProps keys follow the AR_DOCGROUP rows of group 201.
            Assert.Equal(new[] { "numInKeep", "noteInInven" }, flat.AddProps.Keys);
            // An unknown card gives null rather than an exception.
            Assert.Null(await dp.GetFlatRcAsync(1003));
        }

        [Fact]
        public async Task AdditionalAttribute_EditAndRead_UnknownNameIsAProcedureError()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            // Both attributes belong to group 201 of card 1001, so the edits succeed.
            await dp.EditArAsync(1001, "numInKeep", "17");
            await dp.EditArAsync(1001, "noteInInven", "подлинник");
            Assert.Equal("17", dp.GetRcArValue(1001, "numInKeep"));
            Assert.Equal("подлинник", await dp.GetRcArValueAsync(1001, "noteInInven"));
            // A name the group does not have, or a card that does not exist, makes the procedure
            // raise BrirariaException.
            var error = await Assert.ThrowsAsync<BrirariaException>(() => dp.EditArAsync(1001, "noSuchAr", "1"));
            Assert.Contains("Доп. реквизит не найден", error.Message);
            await Assert.ThrowsAsync<BrirariaException>(() => dp.EditArAsync(1003, "numInKeep", "1"));
        }

        [Fact]
        public async Task DocGroupQueries_ReadDefaultsAndAttributes()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            var dg = await dp.GetDocGroupAsync("0.1.");
            Assert.Equal((201, "Входящие"), (dg.Isn, dg.Name));
            Assert.True(await dp.IsDocGroupContainsArAsync("0.1.", "noteInInven"));
            Assert.False(await dp.IsDocGroupContainsArAsync("0.3.", "numInKeep"));
            // docwho_m is 1 for group 201 and 0 for group 203, so only 201 asks for it.
            Assert.True(await dp.IsnDocGroupRequiredWhomAsync(201));
            Assert.False(await dp.IsnDocGroupRequiredWhomAsync(203));
            // The forward default ISN_CARD_REG_FORWARD_W is set only for group 201.
            Assert.True(await dp.IsForwardGroupSelectedForDocGroup(201));
            Assert.False(await dp.IsForwardGroupSelectedForDocGroup(203));
        }

        [Fact]
        public async Task Files_ListDownloadUploadAndSignatures()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            // true asks for signatures as well; file 900 has two, listed in insertion order.
            var files = await dp.GetFileListAsync(1001, true);
            Assert.Equal(new[] { 900, 901 }, files.Select(f => f.Isn));
            Assert.Equal(new[] { "Сидоров С.С.", "Козлов К.К." }, files[0].Sigs.Select(s => s.FullSignerStr));
            // The downloads go to a GUID folder under temp; file 902 does not exist, so
            // downloading it fails.
            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Assert.Equal("hello", File.ReadAllText(await dp.DownloadFileAsync(1001, 900, target)));
            await Assert.ThrowsAnyAsync<Exception>(() => dp.DownloadFileAsync(1001, 902, target));
            // The upload source is written into the download folder, which the first download has
            // already created.
            string local = Path.Combine(target, "report.txt");
            File.WriteAllText(local, "отчёт");
            // The new file's isn that comes back is used to download it again; uploading to card
            // 1003 fails.
            int isn = await dp.UploadFileAsync(1002, local, "Отчёт");
            Assert.Equal("отчёт", File.ReadAllText(await dp.DownloadFileAsync(1002, isn, target)));
            await Assert.ThrowsAsync<BrirariaException>(() => dp.UploadFileAsync(1003, local));
            // More than 255 files are all listed.
            DeloSetup.Sql("INSERT INTO REF_FILE (ISN_REF_DOC, ORDERNUM, NAME) SELECT 1002, seq + 1, 'f.txt' FROM seq_1_to_256");
            // seq_1_to_256 is a MariaDB sequence table of 256 rows, so with the earlier upload
            // card 1002 has 257 files. The list is read on the pool under a 60 second limit, so a
            // loop that never ends fails the test instead of hanging it.
            var many = Task.Run(() => dp.GetFileListAsync(1002));
            Assert.Same(many, await Task.WhenAny(many, Task.Delay(60000)));
            Assert.Equal(257, many.Result.Length);
        }

        [Fact]
        public async Task CardDetails_LinksCoversJournalsRubricsAuthorsCorrespondents()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            // Link kind 1 names kind 2 as its pair, so card 1001 sees the paired name; kind 9 does
            // not exist.
            await dp.AddRefLinkAsync(1002, 1001, 1);
            var links = await dp.GetRefLinksAsync(1002);
            Assert.Equal(("Ответ на", 1001), (links.Single().LinkName, links.Single().RcLink.Isn));
            Assert.Equal("Ответом является", (await dp.GetRefLinksAsync(1001)).Single().LinkName);
            await Assert.ThrowsAsync<BrirariaException>(() => dp.AddRefLinkAsync(1002, 1001, 9));
            // Cover documents are the CORRESP_KIND 2 rows of card 1001, in ORDERNUM order; card
            // 1002 has none.
            Assert.Equal(new[] { ("К-5", "ОАО Лютик"), ("К-6", "ООО Ромашка") }, (await dp.GetCoverDocsAsync(1001)).Select(c => (c.OutNum, c.Corresp)));
            Assert.Empty(await dp.GetCoverDocsAsync(1002));
            // OWNER_FLAG is read as a bool and NOTE as Notes.
            Assert.Equal(new[] { (true, "в дело"), (false, "копия") }, (await dp.GetJournalsAsync(1001)).Select(j => (j.OwnerFlag, j.Notes)));
            Assert.Equal(new[] { "R1 Поставки", "R2 Оплата" }, (await dp.GetRubricsAsync(1001)).Select(r => r.Code + " " + r.Name));
            var authors = await dp.GetRcAuthorsAsync(1001);
            // Authors come from REF_LETTER citizens, with the surname taken as the first word of
            // the citizen's name.
            Assert.Equal(new[] { ("Иванов", "Минск"), ("Иванова", "Брест") }, authors.Select(a => (a.SignerFaml, a.City)));
            // All three REF_CORRESP rows count as correspondents; a three-word signer splits into
            // the surname and the rest.
            DeloSetup.Sql("UPDATE REF_CORRESP SET CORRESP_SIGN = 'Петров Пётр Петрович' WHERE CORRESP_NUM = 'К-5'");
            var corresps = await dp.GetRcCorrespsAsync(1001);
            Assert.Equal(new[] { "ООО Ромашка", "ОАО Лютик", "ООО Ромашка" }, corresps.Select(c => c.Organiz.Name));
            Assert.Equal(("Петров", "Пётр Петрович"), (corresps[1].SignerFaml, corresps[1].SignerName));
            // UNP is taken from the organization's INN column.
            Assert.Equal("190000001", corresps[0].Organiz.UNP);
        }

        [Fact]
        public async Task Addressees_BySendAndByCard()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            var send = await dp.GetRefSendByIsnAsync(801);
            Assert.Equal((1002, "В-2", new DateTime(2024, 5, 9)), (send.IsnRefDoc, send.RegN, send.SendDate.Value));
            // Send 802 does not exist, so null comes back.
            Assert.Null(await dp.GetRefSendByIsnAsync(802));
#pragma warning disable CS0618
            // The obsolete GetRcAddrsAsync is still checked, with its warning silenced.
            Assert.Equal(new[] { 800, 801 }, (await dp.GetRcAddrsAsync(1002)).Select(a => a.IsnRefSend));
#pragma warning restore CS0618
            var extended = await dp.GetRcAddrsExtendedAsync(1002);
            // The extended list resolves organization, contact and delivery names; send 801 has no
            // organization, so those stay null, and its citizen comes from the UPDATE in the seed
            // data.
            Assert.Equal(new[] { ("ООО Ромашка", "Сидоров С.С.", "Почта"), (null, null, "Курьер") }, extended.Select(a => (a.OrgName, a.OrgCtName, a.DelivName)));
            Assert.Equal(new int?[] { null, 600 }, extended.Select(a => a.CtzIsn));
        }

        [Fact]
        public async Task SearchCitizensAndSelectClassifiers()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            // Both names that begin with ИВАНОВ are found in no fixed order, hence the sort; the
            // full name matches only its own row.
            Assert.Equal(new[] { 600, 601 }, (await dp.SearchCitizensAsync("ИВАНОВ")).Select(c => c.Isn).OrderBy(i => i));
            Assert.Equal(new[] { 602 }, (await dp.SearchCitizensAsync("СМИРНОВ ОЛЕГ")).Select(c => c.Isn));
            Assert.Empty(await dp.SearchCitizensAsync("ПЕТРОВ"));
            // No dialog is worked here, and the first delivery way comes back.
            Assert.Equal("Почта", (await dp.SelectClassifAsync<DpDelivery>()).Name);
#pragma warning disable CS0612, CS0618
            // Local helper over the obsolete vocabulary query: Begin matches a prefix and Like a
            // substring, both without regard to case, while Equal needs the whole name.
            string[] Search(SearchKind kind, string value) =>
                ApiQueries.GetVocabularyItems<EApi.Delivery>(VocabularyKind.Delivery, kind, SearchVocabularyValue.NAME, value).Select(d => d.Name).ToArray();
            Assert.Equal(new[] { "Почта" }, Search(SearchKind.Begin, "поч"));
            Assert.Equal(new[] { "Курьер" }, Search(SearchKind.Like, "урь"));
            Assert.Empty(Search(SearchKind.Equal, "Курье"));
#pragma warning restore CS0612, CS0618
            // The link comes with its paired back link.
            var link = await dp.SelectClassifAsync<DpLink>();
            Assert.Equal(("Ответ на", "Ответом является"), (link.Name, link.BackLink.Name));
            // Leaf selection passes over the roots, whose IS_NODE is 0, and gives the first leaf.
            Assert.Equal("ООО Ромашка", (await dp.SelectClassifAsync<DpOrganiz>(ItemTypeKind.Leaf)).Name);
            Assert.Equal("Входящие", (await dp.SelectClassifAsync<DpDocGroup>(ItemTypeKind.Leaf)).Name);
        }

        [Fact]
        public async Task ViewRc_AsksTheClientToOpenTheCard()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            Assert.True(dp.IsDeloInstalled());
            // Recorded notifications and raw data values are cleared, so only what ViewRc sends is
            // checked.
            EOSENVIRONMENTLib.Notifications.Sent.Clear();
            new EOSENVIRONMENTLib.RawData().Clear();
            // ViewRc puts the card's isn into raw data as ISN_OBJ and sends two w_opendelo
            // notifications in this order.
            dp.ViewRc(1002);
            Assert.Equal("1002", EOSENVIRONMENTLib.RawData.Values["ISN_OBJ"]);
            Assert.Equal(new[] { "w_opendelo 0 144 1", "w_opendelo 0 148 -1" }, EOSENVIRONMENTLib.Notifications.Sent);
        }

        /// <summary>
        /// Depth-first search for the first node that has a Tag, in tree order; null when no node
        /// has one.
        /// </summary>
        private static TreeNode FirstTagged(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().Select(n => n.Tag != null ? n : FirstTagged(n.Nodes)).FirstOrDefault(n => n != null);

        [Fact]
        public async Task SelectNomencl_ShowsTheDepartmentsCases()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            // The dialog may come up before SelectNomenclAsync returns (its queries can finish at once), so it is worked
            // from a timer.
            NomenclModel picked = await DeloSetup.WithDialog(() => dp.SelectNomenclAsync(), dialog =>
            {
                // The first tagged node is the first case shown for the user's department.
                TreeView tree = dialog.Controls.OfType<TreeView>().Single();
                tree.SelectedNode = FirstTagged(tree.Nodes);
                ((Button)dialog.AcceptButton).PerformClick();
            });
            Assert.Equal(("01-01", 700), (picked.NOM_NUMBER, picked.ISN_LCLASSIF));
        }

        [Fact]
        public async Task EosLogic_CardFilesSignaturesAndLinks()
        {
            await LoginWithCardsAsync();
            // The link is added by stored procedure, so both GetEdRcOut of 1002 and GetLinkRefs of
            // 1001 see it.
            await AsyncStoredProcs.AddLinkAsync(1002, 1001, 1, null, "0.1.", null);
            EdRcOut outgoing = EosLogic.GetEdRcOut(1002);
            // Card 1002 has security level 2, and its signer comes from the DUE_PERSON of
            // DOC_SIGN.
            Assert.Equal((RcType.Исходящий, "2/24", "ДСП"), (outgoing.Kind, outgoing.RegNum, outgoing.Security.Name));
            Assert.Equal("Петров П.П.", outgoing.PersonSigns.Single().Who_sign.Surname);
            Assert.Equal(1001, outgoing.LinkRefs.Single().ParentRcIsn);
            EdRcOut incoming = EosLogic.GetEdRcOut(1001);
            Assert.Equal(new[] { "ООО Ромашка", "ОАО Лютик", "ООО Ромашка" }, incoming.Corresps.Select(c => c.Organiz.Name));
            // Both rubrics of card 1001 share parent 500.
            Assert.Equal(new[] { "Рубрики", "Рубрики" }, incoming.Rubrics.Select(r => r.Parent.Name));
            Assert.Equal(new[] { "numInKeep", "noteInInven" }, incoming.AddProps.Select(a => a.APIName));
            Assert.Null(EosLogic.GetEdRcOut(1003));
            EdFile letter = incoming.Files[0], scan = incoming.Files[1];
            Assert.True(letter.ContentExists());
            // File 901 has NULL CONTENTS, so it reports no content and saving it raises
            // FileAccessDenyException.
            Assert.False(scan.ContentExists());
            Assert.Equal("hello", File.ReadAllText(letter.SaveToFile()));
            Assert.Throws<FileAccessDenyException>(() => scan.SaveToFile());
            string sig = Path.GetTempFileName();
            // The second signature of file 900 is written to a temp file and read back.
            letter.EDSes[1].SaveToFile(sig, out bool saved);
            Assert.True(saved);
            Assert.Equal("sig-2", File.ReadAllText(sig));
            // GetLinkRefs of 1001 finds 1002 through the link and hands back the group due of 1001
            // as its out value.
            Assert.Equal(new[] { 1002 }, EosLogic.GetLinkRefs(1001, out string dgDue).Select(l => l.ParentRcIsn));
            Assert.Equal("0.1.", dgDue);
        }

        [Fact]
        public async Task EosLogic_CardsRubricsAndUnloadFromRc()
        {
            await LoginWithCardsAsync();
            // Only the card that has both DEPOSIT and W_DELO is listed.
            Assert.Equal(new[] { "Канцелярия" }, EosLogic.GetCardList(CardPermission.DEPOSIT, CardPermission.W_DELO).Select(c => c.Name));
            Assert.Equal("0.1.", EosLogic.GetMainCard().DCode);
            Assert.Equal("15.3", EosLogic.GetSysVersion());
            // A rubric code maps to its due, an unknown code gives null, and several codes give
            // their dues joined by |.
            Assert.Equal("0.1.2.", EosLogic.GetRubricDueByCode("R2"));
            Assert.Null(EosLogic.GetRubricDueByCode("R9"));
            Assert.Equal("0.1.1.|0.1.2.", await CompleteSqlQueries.GetRubricsDuesByCodesAsync(new System.Collections.Generic.List<string> { "R1", "R2" }));
            // File 901 gets content so that UnloadFromRC can save both files; the first signature
            // of file 900 is written next to it with the suffix .1.sig.
            DeloSetup.Sql("UPDATE REF_FILE SET CONTENTS = 'pdf' WHERE ISN_REF_FILE = 901");
            using (var helper = new RcFileHelper(1001))
            {
                var unloaded = helper.UnloadFromRC();
                Assert.Equal(new[] { "hello", "pdf" }, unloaded.Select(f => File.ReadAllText(f.PathToFile)));
                Assert.True(File.Exists(unloaded[0].PathToFile + ".1.sig"));
            }
        }

        [Fact]
        public async Task StoredProcs_RegisterEditFileAndRubricWrites()
        {
            await LoginWithCardsAsync();
            // The isn of the new card comes back and is then read again with its number, contents
            // and correspondent organization.
            int isn = await AsyncStoredProcs.AddRcAsync("0.1.", 11, "0.1.", null, "3/24", new DateTime(2024, 6, 1), 1, "1 л.", null, null, null, null, "Заявка", null,
                null, null, "0.5.", 400, "77", new DateTime(2024, 5, 30), "Сидоров С.С.", 600, 0, 0, null, null, 700, null, null, null, null, null, null, null, 1, null, null, null, null, null, null);
            EdRcOut rc = EosLogic.GetEdRcOut(isn);
            Assert.Equal((RcType.Входящий, "3/24", "Заявка", "ООО Ромашка"), (rc.Kind, rc.RegNum, rc.Contents, rc.Corresps.Single().Organiz.Name));
            RcGetter.EditNote(isn, "исправлено");
            Assert.Equal("исправлено", EosLogic.GetEdRcOut(isn).Note);
            // Rubric dues go in joined by |.
            await AsyncStoredProcs.AddRubricAsync(isn, "0.1.1.|0.1.2.", "0.1.");
            Assert.Equal(2, EosLogic.GetEdRcOut(isn).Rubrics.Count);
            // The isn comes back nullable; the file source is the empty file Path.GetTempFileName
            // creates.
            int? fileIsn = await AsyncStoredProcs.SaveFileWfAsync(isn, 1, "Заявка", null, null, null, null, null, Path.GetTempFileName(), 0);
            await AsyncStoredProcs.ImportFileEdsAsync(fileIsn.Value, "c2ln", 1, "Иванов И.И.", new DateTime(2024, 6, 2), "Подписано");
            Assert.Equal("Иванов И.И.", EosLogic.GetEdRcOut(isn).Files.Single().EDSes.Single().Certificate_Owner);
            // fileIsn is passed by ref; LOCK_FLAG 1 shows that the file was made read-only.
            Assert.True(StoredProcs.SetFileReadOnly(ref fileIsn, isn, 1, ".txt", "Заявка"));
            Assert.Equal(1, DeloSetup.Sql("SELECT LOCK_FLAG FROM REF_FILE WHERE ISN_REF_FILE = @p0", fileIsn)[0]);
            // The first delete succeeds, the second returns false, and GetLastError carries the
            // procedure's message.
            Assert.True(StoredProcs.DeleteFileFromRc(fileIsn.Value, isn, 1, null, null, null, null, null, null, null, 0));
            Assert.False(StoredProcs.DeleteFileFromRc(fileIsn.Value, isn, 1, null, null, null, null, null, null, null, 0));
            Assert.Contains("Файл РК не найден", StoredProcs.GetLastError());
            // ADD_RC returns the isn through ref; group 0.9. does not exist, so the call fails and
            // leaves a message.
            int ignored = 0;
            Assert.False(StoredProcs.ADD_RC(ref ignored, "0.1.", 11, "0.9.", null, null, DateTime.Today, null, null, null, null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null));
            Assert.Contains("Группа документов не найдена", StoredProcs.GetLastError());
        }

        [Fact]
        public async Task SqlQueries_CitizensDepartmentsAndNomenclature()
        {
            await LoginWithCardsAsync();
            // Zip, upper-cased city and address are filled for every citizen, so that both
            // searches can match on them.
            DeloSetup.Sql("UPDATE CITIZEN SET ZIPCODE = '220000', CITIZEN_CITY_SEARCH = UPPER(CITIZEN_CITY), CITIZEN_ADDR = 'ул. Мира 1'");
            // The exact search matches the address without regard to case and returns the city
            // upper-cased.
            Assert.Equal(new[] { ("МИНСК", "ул. Мира 1") }, (await SqlQueries.GetCitizensByExactFioAsync("Иванов Иван", "220000", "Минск", "ул. мира 1")).Select(c => (c.City, c.Adr)));
            Assert.Equal(new[] { 601 }, (await SqlQueries.GetCitizensByStartsWithLastNameAsync("Иванова", "220000", "Брест", "ул. Мира 1")).Select(c => c.Isn));
            Assert.Equal("0.1.", SqlQueries.GetKartDepByChildDep(103));
            // An unknown department yields the root due 0.
            Assert.Equal("0.", SqlQueries.GetKartDepByChildDep(999));
            // A department whose parent 150 does not exist makes the upward walk throw, naming ISN
            // = 150.
            DeloSetup.Sql("INSERT INTO DEPARTMENT (ISN_NODE, ISN_HIGH_NODE, IS_NODE, CLASSIF_NAME, DUE) VALUES (104, 150, 1, 'Сидоров', '0.2.4.')");
            Assert.Contains("ISN = 150", Assert.Throws<Exception>(() => SqlQueries.GetKartDepByChildDep(104)).Message);
            // ExecQuery returns an empty table for a failing query, while ExecQueryUnsafe lets the
            // error through.
            Assert.Empty(SqlQueries.ExecQuery("select * from NO_SUCH_TABLE").Rows);
            Assert.ThrowsAny<Exception>(() => SqlQueries.ExecQueryUnsafe("select * from NO_SUCH_TABLE"));
        }

        [Fact]
        public async Task Caches_GettersOrganizationsAndAttributes()
        {
            await LoginWithCardsAsync();
            // Adds group 0. to the card's user groups and a user list whose item for group 201
            // carries weight 7; UpdateCache(true) then reloads the cache.
            DeloSetup.Sql("INSERT INTO USER_CARD_DOCGROUP VALUES (1, '0.1.', '0.', 1, 1); INSERT INTO USER_LISTS VALUES (1, '0.1.', 1); INSERT INTO LIST_ITEMS VALUES (1, 203, 5), (1, 201, 7)");
            SedCache.UpdateCache(true);
            var office = SedCache.Cards.Single(c => c.Card.DCode == "0.1.");
            Assert.Equal(new[] { ("Входящие", 7) }, office.DocGroups.Select(d => (d.Name, d.Weight)));
            Assert.True(SedCache.IsNeedWhoRequiredByCache(201));
            Assert.Equal("Исходящие", Getters.GetDocGroup("0.3.").Name);
            Assert.Null(Getters.GetDocGroup("0.9."));
            Assert.Equal(new[] { "Входящие" }, Getters.GetDocGroupsForAppeals().Where(d => d.IsNode == 1).Select(d => d.Name));
            // Organizations are searched by UNP, and by upper-cased name part together with their
            // contacts.
            Assert.Equal(new[] { "ООО Ромашка" }, Getters.GetOrganizationList(SearchCondition.Unp, "190000001").Select(o => o.Name));
            Assert.Equal(2, (await CompleteSqlQueries.GetOrganizationListAsync(SearchCondition.NamePart, "РОМАШ")).Single().ContactList.Count);
            Assert.Equal(new[] { "Канцелярия", "Отдел кадров" }, Getters.GetDepartmentChilds("0.").Select(d => d.Name));
            Assert.Equal(new[] { "Организация", "Канцелярия", "Отдел кадров" }, Getters.SelectDepartments().Select(d => d.Name));
            // IsExistsInRc matches the attribute name without regard to case, and
            // GetAddPropApiName returns it as it is stored; card 1002's group has no such
            // attribute.
            Assert.True(AddPropHelper.IsExistsInRc(1001, "NUMINKEEP"));
            Assert.False(AddPropHelper.IsExistsInRc(1002, "numInKeep"));
            Assert.Equal("numInKeep", ApiQueries.GetAddPropApiName(1001, "NumInKeep"));
        }

        [Fact]
        public async Task RubricSelectorDialog_PicksALeafRubric()
        {
            await LoginWithCardsAsync();
            var dialog = new RubricSelectorDialog(TreeNodeSelectionKind.Leaf);
            var result = RunDialog(dialog, (tree, accept) =>
            {
                // The second child of the top node is the rubric with code R2.
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                accept.PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(("R2", "Оплата"), (dialog.SelectedRubric.Code, dialog.SelectedRubric.Name));
        }

        [Fact]
        public async Task StoredProcs_SendingCoversNumbersAndClassifierWrites()
        {
            IDeloProvider dp = await LoginWithCardsAsync();
            // Several receivers go in as |-joined lists, with an empty entry where the second has
            // no contact.
            StoredProcs.ADD_SEND(1002, "0.1.", 11, ClassifKind.organiz, "0.5.|0.6.", null, null, null, "20240610", "Петров", "1|2", null, "400|", "первый|второй", null);
            var addrs = await dp.GetRcAddrsExtendedAsync(1002);
            // The new sends get isns above 801 and are ordered by isn.
            Assert.Equal(new[] { "ООО Ромашка", "ОАО Лютик" }, addrs.Where(a => a.Isn > 801).OrderBy(a => a.Isn).Select(a => a.OrgName));
            // Editing send 800 under card 1002 succeeds; naming card 1001 for it fails.
            Assert.True(StoredProcs.EDIT_OUTER_SEND(1002, 800, "0.1.", 11, null, new DateTime(2024, 6, 11, 10, 30, 0), "Петров", 2, 0, "изменено", "В-9", null, 0));
            Assert.Equal(("В-9", "изменено"), ((await dp.GetRefSendByIsnAsync(800)).RegN, (await dp.GetRefSendByIsnAsync(800)).Note));
            Assert.False(StoredProcs.EDIT_OUTER_SEND(1001, 800, "0.1.", 11, null, null, null, null, 0, null, null, null, 0));
            // Two cover documents are added through |-joined lists and appear after the two
            // already there.
            await AsyncStoredProcs.AddCoverDocAsync(1001, "0.5.|0.6.", "С-1|С-2", new DateTime(2024, 6, 1), null, "Сидоров|Лютиков", "Опись|Акт", null);
            Assert.Equal(new[] { "К-5", "К-6", "С-1", "С-2" }, (await dp.GetCoverDocsAsync(1001)).Select(c => c.OutNum));
            await AsyncStoredProcs.AddForwardAsync(1001, "0.1.", 11, "0.2.");
            Assert.Equal("0.2.", DeloSetup.Sql("SELECT DUE_TO FROM RC_FORWARD WHERE ISN_DOC = 1001").Single());
            // Numbers reserved in one group and year count up from 1; returning number 2 works
            // once, and returning it again throws.
            ReservedNum first = await AsyncStoredProcs.ReserveNumAsync("0.1.", 2024, "0.1."), second = await AsyncStoredProcs.ReserveNumAsync("0.1.", 2024, "0.1.");
            Assert.Equal((1, 2), (first.aOrderNum, second.aOrderNum));
            Assert.True(await AsyncStoredProcs.ReturnNumAsync("0.1.", 2024, 2));
            await Assert.ThrowsAsync<BrirariaException>(() => AsyncStoredProcs.ReturnNumAsync("0.1.", 2024, 2));
            var org = await AsyncStoredProcs.SaveOrganizWebNewAsync("I", "0.", "ЗАО Василёк", "220002", "Минск", "ул. Садовая 2", "ЗАО Василёк", null, "190000003", null, null, 0, null, null);
            // The new organization's due is the root due followed by its isn and a dot.
            Assert.Equal("0." + org.Isn + ".", org.Due);
            // The contact is attached through the organization's due and found again by its UNP.
            int contact = await AsyncStoredProcs.SaveContactWebAsync("I", 0, null, org.Due, "Васильев", null, "директор", null, null, "5-55", null, null, null);
            Assert.Equal("Васильев", Getters.GetOrganizationList(SearchCondition.Unp, "190000003").Single().ContactList.Single().Surname);
            Assert.NotEqual(0, contact);
            var citizen = await AsyncStoredProcs.SaveCitizenWebAsync("I", "Петрова Ольга", "220003", "Пинск", "ул. Лесная 3", null, null, null, null, null, null, null, null, null, null, null, null);
            // The new citizen is found by the upper-cased surname.
            Assert.Equal(new[] { citizen.Isn }, (await dp.SearchCitizensAsync("ПЕТРОВА")).Select(c => c.Isn));
        }
    }
}
