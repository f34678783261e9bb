/*
 * Tests the department tree view models in memory, and the custom API and SQL queries against the
 * Delo database. The tree test builds nodes the way the selection window does, then checks rights,
 * leaf listing and visibility binding. The query tests log in through
 * DeloProviderTests.LoginWithCardsAsync, then change a few rows with DeloSetup.Sql before calling
 * the query under test. The class is in the Delo collection, so it never runs alongside the other
 * tests that use the same database and session.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DeloProvider;
using MELVILIA.AIS.EosDelo;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("Delo")]
    public class EosDeloTests
    {
        /// <summary>
        /// Builds a model whose DUE is "0.&lt;isn&gt;." whatever the parent is. For example,
        /// Dep("Отдел кадров", 2, 1) gives DUE "0.2." with parent ISN 1, and the test checks
        /// exactly these values after FillBy.
        /// </summary>
        private static DepartmentModel Dep(string name, int isn, int parent, bool deleted = false) =>
            new DepartmentModel(name, isn, parent, "0." + isn + ".", new DateTime(2020, 1, 1), null, deleted, "0.", false, "И" + isn, 0);

        private static DepartmentNodeViewModel Add(DepartmentNodeViewModel parent, DepartmentModel source)
        {
            // As SelectDepartmentWindow.FillCompleteHierarchy builds its tree.
            var node = new DepartmentNodeViewModel(parent, source);
            node.FillBy(source);
            parent.Childs.Add(node);
            return node;
        }

        [Fact]
        public void DepartmentTree_FillByLastNodesAndVisibility()
        {
            var root = new DepartmentNodeViewModel(null, null) { Caption = "root", Due = "0.", Isn = 0, IsNode = true };
            var deps = new[] { Dep("Управление", 1, 0), Dep("Отдел кадров", 2, 1), Dep("Архив", 3, 0) };
            // Only the leaf gets the right; the asserts below show that EST_PRAVO is not raised on
            // its ancestors, top and root.
            deps[1].EST_PRAVO = true;
            var top = Add(root, deps[0]);
            var hr = Add(top, deps[1]);
            var archive = Add(root, deps[2]);

            Assert.Equal(("Отдел кадров", "0.2.", 2, (int?)1, HierarchyItemKind.Вершина), (hr.Caption, hr.Due, hr.Isn, hr.IsnParent, hr.Kind));
            Assert.True(hr.EST_PRAVO);
            Assert.False(top.EST_PRAVO);
            Assert.False(root.EST_PRAVO);
            // Leaves come in walk order: hr, under the first child top, comes before archive.
            // Neither top nor root is listed, since each has children.
            Assert.Equal(new[] { hr, archive }, root.GetLastNodes());

            // Only visible children are bound; a visible leaf under a hidden parent shows nothing
            // until the parent is lifted.
            hr.Visible = true;
            Assert.Empty(root.VisibleChilds);
            // Once top is visible too, root binds top and top binds hr, the visible leaf.
            top.Visible = true;
            Assert.Equal(new[] { top }, root.VisibleChilds);
            Assert.Equal(new[] { hr }, top.VisibleChilds);
        }

        [Fact]
        public async Task ApiQueriesCustom_CardsByRightAndSafeCardRead()
        {
            await DeloProviderTests.LoginWithCardsAsync();
            // Both cards grant W_DELO, but only Канцелярия comes back for the deposit right, so
            // the two lists are filtered by different rights.
            Assert.Equal(new[] { "0.1.", "0.2." }, ApiQueriesCustom.GetCardList(CardPermission.W_DELO).Select(c => c.DCode));
            Assert.Equal(new[] { "Канцелярия" }, ApiQueriesCustom.GetDepartmentsByDepositRight().Select(d => d.CLASSIF_NAME));
            // GetRcSafe reports a missing document through null and the out error text rather than
            // an exception, and it leaves error null on success.
            Assert.Equal("1/24", ApiQueriesCustom.GetRcSafe(1001, out string error).RegNum);
            Assert.Null(error);
            Assert.Null(ApiQueriesCustom.GetRcSafe(1003, out error));
            Assert.Equal("Документ не найден в СЭД", error);
            Assert.Equal(EosDeloConstants.FOLDER_NAME_DICTIONARY, Path.GetFileName(EosDeloSettings.DictionaryRootFolder));
        }

        /// <summary>Logs in with the cards, then sets what 012 reads, as the front end does after its login.</summary>
        private static async Task LoginAsync()
        {
            await DeloProviderTests.LoginWithCardsAsync();
            // Takes the text before the first dot of the system version as an int; for example,
            // "15.3" gives 15.
            EosDeloVariables.DeloDbMainVersion = int.Parse(HeadWrapper.SystemVersion.Split('.')[0]);
        }

        [Fact]
        public async Task SqlQueriesCustom_DepartmentsAndNomenclature()
        {
            await LoginAsync();
            // Gives department 101 an index and an organisation link. Department 102 keeps
            // neither, and the GetSomeFun asserts below compare the two.
            DeloSetup.Sql("UPDATE DEPARTMENT SET DEPARTMENT_INDEX = '01', DUE_LINK_ORGANIZ = '0.5.' WHERE ISN_NODE = 101");
            var deps = SqlQueriesCustom.GetDepartments(true);
            Assert.Equal(new[] { "Канцелярия", "Отдел кадров" }, deps.Select(d => d.CLASSIF_NAME));
            Assert.Equal(new[] { "01-01", "01-02" }, deps[0].NomenclList.Select(n => n.NOM_NUMBER));
            Assert.Equal("Отдел кадров", SqlQueriesCustom.GetDepartmentByISN(102).CLASSIF_NAME);
            // The DUE values are passed already wrapped in SQL quotes.
            Assert.Equal(new[] { "Отдел кадров" }, SqlQueriesCustom.GetDepartmentsForNomencls(new[] { "'0.2.'" }).Select(d => d.CLASSIF_NAME));
            Assert.Equal("01", SqlQueriesCustom.GetDepartmentsIndexByDue("0.1."));
            Assert.Equal("Отдел кадров", SqlQueriesCustom.GetDepartmentNameByDueCode("0.2."));
            Assert.Equal("Приказы", SqlQueriesCustom.GetNomenclByISN(701).CLASSIF_NAME);
            Assert.Equal(2, SqlQueriesCustom.GetNomenclListForDepartment("0.1.").Count);
            // 101 resolves through its organisation link. 102, which has no link, gives ДЕЛО, the
            // value Reset writes to DELO_OWNER.
            Assert.Equal("ООО Ромашка", SqlQueriesCustom.GetSomeFun(101, null));
            Assert.Equal("ДЕЛО", SqlQueriesCustom.GetSomeFun(102, null));
        }

        [Fact]
        public async Task SqlQueriesCustom_CaseDocumentsAndLookups()
        {
            await LoginAsync();
            // Read from AR_RC_VALUE, since the attributes are registered.
            DeloSetup.Sql("INSERT INTO AR_RC_VALUE VALUES (1001, 4, 'подлинник');" +
                "INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, FREE_NUM, DOC_DATE, ANNOTAT) VALUES (1004, 2, '4/24', '2024-05-06', 'Жалоба');" +
                "INSERT INTO JOURNAL (ISN_DOC, KIND_DOC, ISN_NOMENC, OWNER_FLAG) VALUES (1004, 2, 700, 1); INSERT INTO REF_LETTER VALUES (1004, 1, 602);" +
                "INSERT INTO REF_LINK (ISN_REF_DOC, ISN_LINKED_DOC) VALUES (1001, 1002)");
            var docs = SqlQueriesCustom.GetDocRCsByNomenclISN(700);
            // Grouped in date order (1001 takes its linked 1002 into group 1), then ordered by the number in the case.
            Assert.Equal(new[] { (1004, "Смирнов Олег", 2), (1002, "Петров П.П.", 1), (1001, "ООО Ромашка", 1) }, docs.Select(d => (d.Isn, d.Correspondent, d.NumGroup.Value)));
            // docs[2] is 1001; NumInKeep 4 and the annotation come from the AR_RC_VALUE row
            // inserted above.
            Assert.Equal((4, "подлинник", 2, 1), (docs[2].NumInKeep, docs[2].InInvAnnotation, docs[2].RefFileNum, docs[2].NonECPFileCount));
            Assert.Equal("Сидоров С.С.", SqlQueriesCustom.GetRcOwner(RcType.Входящий, 1001));
            Assert.Equal("Петров П.П.", SqlQueriesCustom.GetRcOwner(RcType.Исходящий, 1002));
            Assert.Equal(new DateTime(2024, 5, 7), SqlQueriesCustom.GetSourceApproveTs(RcType.Исходящий, 1002));
            // With ORDERNUM 3, file 900 now comes after 901, so the order follows ORDERNUM, not
            // the ISN.
            DeloSetup.Sql("UPDATE REF_FILE SET ORDERNUM = 3 WHERE ISN_REF_FILE = 900");
            Assert.Equal(new[] { 901, 900 }, SqlQueriesCustom.GetOrderedFilesIsns(1001));
            // Lower-case "r2" still finds R2, so the prefix match ignores case.
            Assert.Equal(new[] { "R1", "R2" }, SqlQueriesCustom.GetRubricsByPrefix("R1").Concat(SqlQueriesCustom.GetRubricsByPrefix("r2")).Select(r => r.Code));
            Assert.Equal(DeloSetup.User, SqlQueriesCustom.GetSystemUserName(1));
            Assert.Equal(new[] { "Подпись", "Виза" }, SqlQueriesCustom.GetSignKinds());
            Assert.Equal(2, SqlQueriesCustom.GetEdsTypeIsnByName("Виза"));
            // An unknown kind name gives null rather than throwing.
            Assert.Null(SqlQueriesCustom.GetEdsTypeIsnByName("Печать"));
        }
    }
}
