using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DeloProvider;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Resets the 'delo' database (DeloSetup: its user, who logs in, and cards) and inserts the rows the tests read,
    /// makes a certificate for 127.0.0.1 with openssl, puts it where Mono's HttpListener looks for the port's
    /// certificate and trusts it in Mono's user store (cert-sync), and starts the web-API stand-in
    /// (stubs/DeloWebApi) on a free port.
    /// </summary>
    public sealed class DeloWebApiFixture : IDisposable
    {
        /// <summary>
        /// The server process, kept so that Dispose can kill it.
        /// </summary>
        private readonly Process _process;
        /// <summary>
        /// Every file the certificate setup writes, deleted in Dispose. Index 2, the DER copy, is
        /// also what Dispose removes from the user's root store.
        /// </summary>
        private readonly string[] _files;

        public DeloWebApiFixture()
        {
            // Reset comes first because it empties every table and writes the user and cards that
            // Rows and the logins rely on.
            DeloSetup.Reset();
            DeloSetup.Sql(Rows);
            // Address has the host:port form that LoginAsync passes to the Graf provider.
            int port = IntegrationServiceFixture.FreePort();
            Address = "127.0.0.1:" + port;
            // Mono's HttpListener looks in this folder for <port>.cer and <port>.pvk to serve
            // https on that port.
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            Directory.CreateDirectory(dir);
            // Base path, named by port, for the key and certificate in the temp folder.
            string pem = Path.Combine(Path.GetTempPath(), "delowebapi-" + port);
            // A subject of its own, so Mono's trust store (files named by the subject's hash) takes each run's certificate.
            // Mono's https listener drops every connection when the key's private exponent is shorter than its modulus:
            // such keys are made again.
            do Run("openssl", $"genrsa -out {pem}.key 2048");
            while (PrivateExponentBytes(pem + ".key") < 256);
            Run("openssl", $"req -x509 -key {pem}.key -days 2 -subj /CN=127.0.0.1/O=run{port} -addext subjectAltName=IP:127.0.0.1 -out {pem}.pem");
            Run("openssl", $"x509 -in {pem}.pem -outform DER -out {dir}/{port}.cer");
            // Writes the key as PVK without a password, the format HttpListener reads beside the
            // .cer.
            Run("openssl", $"rsa -in {pem}.key -outform PVK -pvk-none -out {dir}/{port}.pvk");
            // Adds the PEM certificate to Mono's per-user trust store so the client accepts the
            // server's certificate.
            Run("cert-sync", $"--quiet --user {pem}.pem");
            // The last path is the trust-store entry that cert-sync made: the subject hash printed
            // by openssl plus ".0", in new-certs/Trust next to the httplistener folder.
            _files = new[] { pem + ".key", pem + ".pem", $"{dir}/{port}.cer", $"{dir}/{port}.pvk",
                Path.Combine(dir, "../new-certs/Trust", Run("openssl", $"x509 -hash -noout -in {pem}.pem").Trim() + ".0") };
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeloWebApi.exe");
            // The arguments are the listen address and a MariaDB connection string built from the
            // same delo.env values that DeloSetup.Sql uses.
            _process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {Address} \"Server={DeloSetup.Settings["DELO_DB_HOST"]};Port={DeloSetup.Settings["DELO_DB_PORT"]};Database={DeloSetup.Owner};User ID={DeloSetup.User};Password={DeloSetup.Password}\"") { UseShellExecute = false });
            // Polls up to 100 times, 100 ms apart (about 10 s), and returns as soon as a TCP
            // connection to the port succeeds, so the tests start only once the server is
            // listening.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        // Beside DeloSetup's user, cards and departments: a document group, two cards (incoming 9101, outgoing 9102)
        // and what hangs on them.
        private const string Rows = @"
INSERT INTO DOCGROUP_CL (ISN_NODE, ISN_HIGH_NODE, DUE, IS_NODE, CLASSIF_NAME, SHABLON, RC_TYPE) VALUES (9100, 0, '0.9100.', 1, 'Входящие', '{2}', 1);
INSERT INTO DOC_DEFAULT_VALUE VALUES ('docwho_m', 9100, '1'), ('ISN_CARD_REG_FORWARD_W', 9100, '0');
INSERT INTO AR_DESCRIPT VALUES (9100, 'numInKeep', 'Номер в деле'), (9101, 'noteInInven', 'Примечание в описи');
INSERT INTO AR_DOCGROUP VALUES (9100, 9100); INSERT INTO AR_RC_VALUE (ISN_RC, numInKeep, noteInInven) VALUES (9101, 3, 'подлинник');
INSERT INTO DOC_RC (ISN_DOC, KIND_DOC, FREE_NUM, DOC_DATE, ANNOTAT) VALUES (9101, 1, 'Вх-1', '2024-05-06', 'О поставке'), (9102, 3, 'Исх-2', '2024-05-07', 'Ответ');
INSERT INTO LINK_CL VALUES (9100, 'В ответ на', 9101, 0), (9101, 'Ответ', 9100, 0);
INSERT INTO DELIVERY_CL VALUES (9100, 'Почта', 0); INSERT INTO REGION_CL VALUES (9100, '0.1.', 'Минская', '5000');
INSERT INTO ORGANIZ_CL (ISN_NODE, DUE, IS_NODE, ISN_HIGH_NODE, CLASSIF_NAME, FULLNAME, INN, ZIPCODE, ISN_REGION) VALUES (9100, '0.9100.', 0, 0, 'ООО Ромашка', 'ООО Ромашка (полное)', '190000001', '220000', 9100);
INSERT INTO CONTACT (ISN_CONTACT, ISN_ORGANIZ, ORDERNUM, SURNAME, DUTY, PHONE) VALUES (9100, 9100, 1, 'Сидоров', 'директор', '+375');
INSERT INTO REF_SEND (ISN_REF_SEND, ISN_REF_DOC, SEND_PERSON, ISN_DELIVERY, SEND_DATE, ISN_CONTACT, DUE_ORGANIZ, REG_N) VALUES (9100, 9102, 'Петров', 9100, '2024-05-07', 9100, '0.9100.', 'Р-7');
INSERT INTO REF_CORRESP (ISN_REF_CORRESP, ISN_DOC_INP, ORDERNUM, CORRESP_KIND, DUE_ORGANIZ, ISN_CONTACT, CORRESP_SIGN, CORRESP_DATE) VALUES (9100, 9101, 1, 2, '0.9100.', 9100, 'Сидоров С.С.', '2024-05-01');
INSERT INTO CITIZEN (ISN_CITIZEN, CITIZEN_SURNAME, E_MAIL, ISN_REGION) VALUES (9100, 'Козлов Андрей Петрович', 'koz@mail.by', 9100), (9101, 'Семенов Пётр', NULL, NULL);
INSERT INTO REF_LETTER VALUES (9101, 1, 9100);
INSERT INTO NOMENKL_CL (ISN_LCLASSIF, CLASSIF_NAME, YEAR_NUMBER, DUE, NOM_NUMBER, SECURITY, E_DOCUMENT) VALUES (9100, 'Приказы', 2024, '0.2.', '01-01', '', 1);
INSERT INTO JOURNAL (ISN_JOURNAL, ISN_DOC, KIND_DOC, ISN_NOMENC, OWNER_FLAG, NOTE, KIND_JOURNAL) VALUES (9100, 9101, 1, 9100, 1, 'В дело 01-01', 2);
INSERT INTO RUBRIC_CL (ISN_NODE, ISN_HIGH_NODE, DUE, IS_NODE, CLASSIF_NAME) VALUES (9100, 0, '0.9100.', 0, 'Жалобы');
INSERT INTO REF_RUBRIC VALUES (9101, 9100);";

        /// <summary>
        /// Given to the Graf provider's LoginAsync as the server to reach.
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Counts the bytes of the private exponent from openssl's text dump. It takes the hex
        /// digits between "privateExponent:" (16 characters, hence +16) and "prime1:", drops colons
        /// and whitespace, and does not count a leading 00 sign byte. For example, a full 2048-bit
        /// exponent prints as 257 bytes starting with 00, which is 514 digits, giving (514 − 2) / 2
        /// = 256.
        /// </summary>
        private static int PrivateExponentBytes(string key)
        {
            string text = Run("openssl", $"rsa -in {key} -noout -text");
            int from = text.IndexOf("privateExponent:") + 16, to = text.IndexOf("prime1:");
            string hex = new string(text.Substring(from, to - from).Where(Uri.IsHexDigit).ToArray());
            return (hex.StartsWith("00") ? hex.Length - 2 : hex.Length) / 2;
        }

        /// <summary>
        /// Reads all output before WaitForExit so a full pipe cannot block the child, and fails the
        /// fixture on a non-zero exit code. It returns stdout for the hash and key dumps.
        /// </summary>
        private static string Run(string file, string args)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
                return output;
            }
        }

        public void Dispose()
        {
            _process.Kill();
            // Removes from the current user's root store the certificate that cert-sync added,
            // matched through the DER file written earlier.
            using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(new X509Certificate2(_files[2]));
            }
            foreach (string file in _files)
                File.Delete(file);
        }
    }

    /// <summary>
    /// Shares the Delo collection with the other database tests so none of them run at the same
    /// time. IClassFixture makes xUnit build one DeloWebApiFixture for the whole class.
    /// </summary>
    [Collection("Delo")]
    public class GrafProviderTests : IClassFixture<DeloWebApiFixture>
    {
        private readonly DeloWebApiFixture _api;

        public GrafProviderTests(DeloWebApiFixture api)
        {
            _api = api;
            // Stops WinForms from installing its synchronization context when the dialogs' forms
            // are created, so the tests' await continuations are not posted to a message loop.
            WindowsFormsSynchronizationContext.AutoInstall = false; // as in DeloProviderTests
        }

        private async Task<IDeloProvider> LoginAsync()
        {
            var provider = DeloProviderMgr.GetProvider(DeloApiKind.Graf);
            await provider.LoginAsync(_api.Address, DeloSetup.User, DeloSetup.Password);
            return provider;
        }

        [Fact]
        public async Task Login_FillsUserCardsAndMainCabinet()
        {
            var provider = await LoginAsync();
            Assert.Equal(AuthKindEnum.WebGrafQL, provider.AuthKind);
            // 11 is the cabinet that Reset flags in USER_CABINET as (11, 1, 1), one of the two
            // cabinets of card 0.1.
            Assert.Equal(11, provider.IsnOfMainCabinetOfMainCardOfCurrentUser);
            var card = provider.AvailableCards.Single(c => c.IsMain);
            Assert.Equal(("0.1.", "Канцелярия", 2), (card.Card.DCode, card.Card.Name, provider.AvailableCards.Length));
            // Card 0.1 has the all-ones rights string in USER_CARD, so this right is granted.
            Assert.True(card.Card.GotPermissions(FuncList._11_Отметка_отправки));
            // A user with no home card still logs in.
            DeloSetup.Sql("UPDATE USER_CARD SET HOME_CARD = 0");
            // The finally block restores the home card, because every test in the class shares the
            // fixture's data and their order is not fixed.
            try { Assert.DoesNotContain((await LoginAsync()).AvailableCards, c => c.IsMain); }
            finally { DeloSetup.Sql("UPDATE USER_CARD SET HOME_CARD = 1 WHERE DUE = '0.1.'"); }
        }

        [Fact]
        public async Task Login_WrongPassword_IsRefused()
        {
            // The server's refusal surfaces as a plain Exception carrying the server's message.
            var ex = await Assert.ThrowsAsync<Exception>(() => DeloProviderMgr.GetProvider(DeloApiKind.Graf).LoginAsync(_api.Address, DeloSetup.User, "wrong"));
            Assert.Equal("Неверное имя пользователя или пароль.", ex.Message);
        }

        [Fact]
        public async Task Disconnect_ThenQuery_IsRefusedByTheServer()
        {
            var provider = await LoginAsync();
            await provider.DisconnectAsync();
            // After DisconnectAsync, the server rejects the same provider's next call, which
            // surfaces as UnauthorizedAccessException.
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => provider.IsRcExistsAsync(9101));
        }

        [Fact]
        public async Task Departments_ByDueAndAll()
        {
            await LoginAsync();
            // Queriesd is called statically and relies on the login above.
            var dep = await Queriesd.GetDepartmentAsync("0.2.");
            Assert.Equal(("102", "Отдел кадров"), (dep.Isn, dep.CardName));
            // The order follows the DEPARTMENT rows as Reset inserts them, not DUE text order, in
            // which 0.1.3. would come before 0.2.
            Assert.Equal(new[] { "0.", "0.1.", "0.2.", "0.1.3." }, (await Queriesd.GetDepartmentsCrAsync()).Select(d => d.Due));
        }

        [Fact]
        public async Task CardExistsAndKind()
        {
            var provider = await LoginAsync();
            Assert.True(provider.IsRcExists(9101));
            // 9199 has no DOC_RC row, so it does not exist.
            Assert.False(await provider.IsRcExistsAsync(9199));
            Assert.Equal(RcType.Исходящий, await provider.GetRcTypeAsync(9102));
            // The raw GraphQL query returns DOC_RC's KIND_DOC, which is 3 for 9102; GetRcTypeAsync
            // maps that card to Исходящий.
            Assert.Equal(3, await provider.ExecuteScalarAsync<int>("{getDocRc(isnDoc:9102){kindDoc}}"));
        }

        [Fact]
        public async Task EditAr_ThenRead_AndUnknownAttributeIsRefused()
        {
            var provider = await LoginAsync();
            // Attribute names go in as upper snake case and are turned into camel case:
            // NUM_IN_KEEP reads back as numInKeep, and NO_SUCH shows as noSuch in the error. The
            // quotes check that the value reaches the server intact.
            await provider.EditArAsync(9102, "NOTE_IN_INVEN", "копия \"б\"");
            await provider.EditArAsync(9102, "NUM_IN_KEEP", "42");
            Assert.Equal("копия \"б\"", await provider.GetRcArValueAsync(9102, "NOTE_IN_INVEN"));
            Assert.Equal("42", provider.GetRcArValue(9102, "numInKeep"));
            var ex = await Assert.ThrowsAsync<Exception>(() => provider.EditArAsync(9102, "NO_SUCH", "1"));
            Assert.Contains("noSuch", ex.Message);
            // numInKeep takes numbers only, so a word is refused.
            await Assert.ThrowsAsync<Exception>(() => provider.EditArAsync(9102, "NUM_IN_KEEP", "сорок"));
        }

        [Fact]
        public async Task DocGroup_InfoAttributesAndDefaults()
        {
            var provider = await LoginAsync();
            var group = await provider.GetDocGroupAsync("0.9100.");
            // RC_TYPE 1 in DOCGROUP_CL gives Входящий, which the web API reports as Incoming.
            Assert.Equal((9100, RcType.Входящий, "Incoming"), (group.Isn, group.RcKind, group.RcKindByGraph));
            Assert.Null(await provider.GetDocGroupAsync("0.nope."));
            // In AR_DOCGROUP only numInKeep's descriptor, 9100, is tied to the group, so
            // noteInInven is absent.
            Assert.True(await provider.IsDocGroupContainsArAsync("0.9100.", "numInKeep"));
            Assert.False(await provider.IsDocGroupContainsArAsync("0.9100.", "noteInInven"));
            // Both flags come from DOC_DEFAULT_VALUE, where docwho_m is '1' and
            // ISN_CARD_REG_FORWARD_W is '0'.
            Assert.True(await provider.IsnDocGroupRequiredWhomAsync(9100));
            Assert.False(await provider.IsForwardGroupSelectedForDocGroup(9100));
        }

        [Fact]
        public async Task Files_UploadListDownload()
        {
            var provider = await LoginAsync();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            // The zero, 255 and CR LF bytes check that the transfer is byte-exact, with no text or
            // line-ending conversion.
            File.WriteAllBytes(path, new byte[] { 1, 2, 0, 255, 13, 10 });
            int isn = await provider.UploadFileAsync(9102, path, "Ответ заявителю.txt");
            var file = (await provider.GetFileListAsync(9102)).Single(f => f.Isn == isn);
            Assert.Equal(("Ответ заявителю.txt", ".txt", 6L), (file.Descript, file.Ext, file.Size));
            string saved = await provider.DownloadFileAsync(9102, isn, Path.GetTempPath());
            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(saved));
            // The saved file takes the description as its name, not the name of the uploaded temp
            // file.
            Assert.Equal("Ответ заявителю.txt", Path.GetFileName(saved));
        }

        [Fact]
        public async Task RefLink_AddThenList()
        {
            var provider = await LoginAsync();
            // 9100 is the LINK_CL kind 'В ответ на'; the link is listed from 9101, with 9102 as
            // the linked card.
            await provider.AddRefLinkAsync(9101, 9102, 9100);
            var link = (await provider.GetRefLinksAsync(9101)).Single();
            Assert.Equal((9100, "В ответ на", 9102), (link.LinkIsn, link.LinkName, link.RcLink.Isn));
            Assert.Equal("Исх-2", link.RcLink.RegNumber);
        }

        [Fact]
        public async Task CardSections_FromTheWebApi()
        {
            var provider = await LoginAsync();
            // The signer comes from the CORRESP_SIGN of REF_CORRESP for card 9101.
            Assert.Equal("Сидоров С.С.", (await provider.GetCoverDocsAsync(9101)).Single().Signer);
            var journal = (await provider.GetJournalsAsync(9101)).Single();
            // The kind comes from the JOURNAL row's KIND_JOURNAL 2, and the notes from its NOTE.
            Assert.Equal((JournalKind.запись_о_передаче_документа, "В дело 01-01"), (journal.Kind, journal.Notes));
            Assert.Equal("Жалобы", (await provider.GetRubricsAsync(9101)).Single().Name);
            var flat = await provider.GetFlatRcAsync(9101);
            Assert.Equal(("Вх-1", new DateTime(2024, 5, 6), "О поставке"), (flat.RegNumber, flat.RegDate, flat.Contents));
            // Additional properties are filled only when the second argument is true, and then in
            // descriptor order.
            Assert.Empty(flat.AddProps);
            var props = (await provider.GetFlatRcAsync(9101, true)).AddProps;
            Assert.Equal(new[] { ("numInKeep", "3"), ("noteInInven", "подлинник") }, props.Select(p => (p.Key, (string)p.Value)));
            var author = (await provider.GetRcAuthorsAsync(9101)).Single();
            // The citizen's full name is split so that its first word becomes the surname and the
            // rest the name; the region comes through ISN_REGION.
            Assert.Equal(("Козлов", "Андрей Петрович", "Минская"), (author.SignerFaml, author.SignerName, author.Region));
            var corr = (await provider.GetRcCorrespsAsync(9101)).Single();
            // OKATO is REGION_CL's last column for the organisation's region.
            Assert.Equal(("ООО Ромашка", "Сидоров", "5000"), (corr.Organiz.Name, corr.Organiz.Representatives.Single().Surname, corr.Organiz.Region.OKATO));
        }

        [Fact]
        public async Task Addressees_ShortExtendedAndBySendIsn()
        {
            var provider = await LoginAsync();
            var addr = (await provider.GetRcAddrsAsync(9102)).Single();
            Assert.Equal((9100, "Р-7", new DateTime(2024, 5, 7)), (addr.IsnRefSend, addr.RegN, addr.SendDate));
            var ext = (await provider.GetRcAddrsExtendedAsync(9102)).Single();
            // The extended form joins ORGANIZ_CL's full name, the DELIVERY_CL name and the CONTACT
            // surname to the REF_SEND row.
            Assert.Equal((true, "ООО Ромашка (полное)", "Почта", "Сидоров"), (ext.IsOrg, ext.OrgName, ext.DelivName, ext.OrgCtName));
            Assert.Equal(9102, (await provider.GetRefSendByIsnAsync(9100)).IsnRefDoc);
        }

        [Fact]
        public async Task SearchCitizens_ByNameStart()
        {
            var provider = await LoginAsync();
            // The search matches the start of the full name. A surname plus an initial letter
            // finds the citizen, a word from the middle finds nothing, and a citizen with no
            // e-mail or region is still found.
            var found = (await provider.SearchCitizensAsync("Козлов А")).Single();
            Assert.Equal((9100, "Козлов Андрей Петрович", "koz@mail.by"), (found.Isn, found.Fio, found.Email));
            Assert.Empty(await provider.SearchCitizensAsync("Андрей"));
            Assert.Equal("Семенов Пётр", (await provider.SearchCitizensAsync("Семенов")).Single().Fio);
        }

        [Fact]
        public async Task SelectClassif_ListAndTreeDialogs()
        {
            var provider = await LoginAsync();
            // act runs on the dialog's thread: it picks the 9100 delivery and presses the accept
            // button, which ends the call.
            var delivery = await DeloSetup.WithDialog(() => provider.SelectClassifAsync<DpDelivery>(), form =>
            {
                var list = form.Controls.OfType<ListBox>().Single();
                list.SelectedItem = list.Items.Cast<DpDelivery>().Single(d => d.Isn == 9100);
                ((Button)form.AcceptButton).PerformClick();
            });
            Assert.Equal("Почта", delivery.Name);
            var group = await DeloSetup.WithDialog(() => provider.SelectClassifAsync<DpDocGroup>(ItemTypeKind.Leaf), form =>
            {
                var tree = form.Controls.OfType<TreeView>().Single();
                // Each tree node carries its classifier item in Tag; ?. skips nodes without one.
                tree.SelectedNode = Flatten(tree.Nodes).Single(n => ((IClassifList)n.Tag)?.Isn == 9100);
                ((Button)form.AcceptButton).PerformClick();
            });
            Assert.Equal("0.9100.", group.DCode);
        }

        [Fact]
        public async Task SelectNomencl_ReturnsTheChosenCase()
        {
            var provider = await LoginAsync();
            var nomencl = await DeloSetup.WithDialog(() => provider.SelectNomenclAsync(), form =>
            {
                var tree = form.Controls.OfType<TreeView>().Single();
                // Nodes whose Tag is not a NomenclModel give null through as and ?., so only the
                // case 9100 matches.
                tree.SelectedNode = Flatten(tree.Nodes).Single(n => (n.Tag as NomenclModel)?.ISN_LCLASSIF == 9100);
                ((Button)form.AcceptButton).PerformClick();
            });
            Assert.Equal(("Приказы", "01-01"), (nomencl.CLASSIF_NAME, nomencl.NOM_NUMBER));
        }

        /// <summary>
        /// Lists each node before its children at every depth, so Single can find a node anywhere
        /// in the tree.
        /// </summary>
        private static TreeNode[] Flatten(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes))).ToArray();
    }
}
