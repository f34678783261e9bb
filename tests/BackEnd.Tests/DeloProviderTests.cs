using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeloProvider;
using Microsoft.Win32;
using Xunit;

namespace BackEnd.Tests
{
    public class DeloProviderTests
    {
        private const string DeloKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo";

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
            File.AppendAllLines(Path.Combine(dir, "office.ini"), new[] { "LoggingType=domain" });
            var oldPath = Registry.GetValue(DeloKey, "INI File Path", null);
            var oldFile = Registry.GetValue(DeloKey, "INI File", null);
            try
            {
                Registry.SetValue(DeloKey, "INI File Path", dir);
                Registry.SetValue(DeloKey, "INI File", "office.ini");
                EosLogic.ProcessOfficeIni();
                Assert.Equal(Path.Combine(dir, "office.ini"), EosLogic.OfficeIniPath);
                Assert.Equal(DatabaseKind.ORACLE, EosLogic.DatabaseType);
                // The later LoggingType line wins.
                Assert.Equal(LoginKind.Domain, EosLogic.LoginType);
                EosLogic.ExtractServerAndOwnerFromOfficeIni(out string server, out string owner);
                Assert.Equal(("srv1", "delo_owner"), (server, owner));
            }
            finally
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\EOS\Delo", true))
                {
                    if (oldPath == null) key.DeleteValue("INI File Path", false); else key.SetValue("INI File Path", oldPath);
                    if (oldFile == null) key.DeleteValue("INI File", false); else key.SetValue("INI File", oldFile);
                }
                if (oldPath != null && oldFile != null)
                    EosLogic.ProcessOfficeIni();
            }
        }

        [Fact]
        public void GetOrgNameWithoutNonActivePrefix_DropsMarkCaseInsensitively()
        {
            Assert.Equal("ООО Ромашка", ServiceFuncs.GetOrgNameWithoutNonActivePrefix(" ООО Ромашка (НЕАКТИВЕН) "));
            Assert.Equal("ООО Ромашка (филиал)", ServiceFuncs.GetOrgNameWithoutNonActivePrefix("ООО Ромашка (филиал)"));
        }

        [Fact]
        public void PGFormatValue_CutsStringsAndMasksDates()
        {
            Assert.Equal("abcd", PG.FormatValue("abcdef", 4));
            Assert.Equal("abcdef", PG.FormatValue("abcdef"));
            Assert.Equal(DBNull.Value, PG.FormatValue(null));
            Assert.Equal("2024.05.06", PG.FormatValue(new DateTime(2024, 5, 6), 0, "yyyy.MM.dd"));
            Assert.Equal(DBNull.Value, PG.FormatValue(default(DateTime), 0, "yyyy.MM.dd"));
        }

        [Fact]
        public void CardModel_GotPermissions_NeedsEveryRequestedRight()
        {
            var card = new CardModel(5, "0.1.", "Канцелярия");
            card._permissions = new[] { CardPermission.DEPOSIT, CardPermission.READFILES };
            card._permissionsG = new[] { FuncList._12_Опись_дел };
            Assert.True(card.GotPermissions(CardPermission.DEPOSIT, CardPermission.READFILES));
            Assert.False(card.GotPermissions(CardPermission.DEPOSIT, CardPermission.ADDFILES));
            Assert.True(card.GotPermissions(FuncList._12_Опись_дел));
            Assert.False(card.GotPermissions(FuncList._13_Добавлять_файлы));
        }

        [Fact]
        public void CitizenViewModel_GetFioArr_SplitsOnRunsOfSpaces()
        {
            var citizen = new CitizenViewModel(1, "Иванов   Иван  Иванович ", null, null, null, null, null, null);
            Assert.Equal(new[] { "Иванов", "Иван", "Иванович" }, citizen.GetFioArr());
        }

        [Fact]
        public void JsonProcessor_FindFirstValue_TakesFirstLeafInDocumentOrder()
        {
            Assert.Equal("1", JsonProcessor.FindFirstValue("{\"data\":{\"docDefaultValuesPg\":{\"items\":[{\"value\":\"1\"}]}}}"));
            Assert.Equal(3L, JsonProcessor.FindFirstValue("{\"data\":{\"a\":{\"items\":[]},\"b\":{\"totalCount\":3}}}"));
            Assert.Null(JsonProcessor.FindFirstValue("{\"data\":{\"getDocgroupCl\":null}}"));
            Assert.Null(JsonProcessor.FindFirstValue("{\"data\":{\"items\":[]}}"));
        }

        /// <summary>
        /// Shows the dialog modally and, once it is up, lets act work its controls as a user would.
        /// </summary>
        private static DialogResult RunDialog(Form dialog, Action<TreeView, Button> act)
        {
            var ticks = 0;
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    if (!dialog.Visible) return;
                    if (++ticks == 1) act(dialog.Controls.OfType<TreeView>().Single(), (Button)dialog.AcceptButton);
                    else if (ticks > 20) dialog.Close();
                };
                timer.Start();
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
            bool? acceptOnNode = null;
            var result = RunDialog(dialog, (tree, accept) =>
            {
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
            var top = new DepartmentModelSS("Управление", 1, 0, "0.1.", false) { HasChild = true };
            var gone = new DepartmentModelSS("Старый отдел", 2, 1, "0.1.2.", true);
            var orders = new NomenclModel(10, "Приказы", 2024, null, "0.1.", "01-01", "", 1);
            top.NomenclList.Add(orders);
            gone.NomenclList.Add(new NomenclModel(11, "Письма", 2020, 2021, "0.1.2.", "02-01", "", 0));
            var dialog = new NomenklSelectorDialog(new[] { top, gone });
            string[] shown = null, withDeleted = null;
            var result = RunDialog(dialog, (tree, accept) =>
            {
                shown = tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                dialog.Controls.OfType<CheckBox>().Single().Checked = true;
                withDeleted = tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Tag != null);
                accept.PerformClick();
            });
            Assert.Equal(new[] { "@ 01-01 Приказы (2024)" }, shown);
            Assert.Equal(new[] { "Старый отдел", "@ 01-01 Приказы (2024)" }, withDeleted);
            Assert.Equal(DialogResult.OK, result);
            Assert.Same(orders, dialog.SelectedNomenclature);
        }
    }
}
