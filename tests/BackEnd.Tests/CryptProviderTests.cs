/*
 * Exercises Avest signing and verifying, the certificate list with attribute certificates, BELT
 * hashing and the two CRL readers against the store that CryptTestStore builds once and shares
 * across the class. Each test that needs data writes its own file through DataFile, so a file one
 * test changes never reaches another. The static switches of AvCertificates are set by each test
 * that depends on them, because tests in this assembly run one at a time and the switches stay set
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CryptProvider;
using CryptProvider.Avest;
using CryptProvider.CAPI;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// 010 CryptProvider against the native stand-ins (stubs/Avest, stubs/WinApi) and a store made by CryptTestStore.
    /// </summary>
    public class CryptProviderTests : IClassFixture<CryptTestStore>
    {
        /// <summary>
        /// Shared fixture: its Dir holds the stores and data files, and its constants name the
        /// certificates and revoked serials the tests expect.
        /// </summary>
        private readonly CryptTestStore _store;

        public CryptProviderTests(CryptTestStore store)
        {
            _store = store;
            WindowsFormsSynchronizationContext.AutoInstall = false; // as in DeloProviderTests
        }

        private string DataFile(string text)
        {
            // A GUID name keeps every call's file distinct, and the content-hash test relies on
            // File.WriteAllText writing the text as UTF-8.
            var path = Path.Combine(_store.Dir, Guid.NewGuid() + ".txt");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void IsAvestReady_WhenLibraryAndStoreAreThere()
        {
            // The result's text is used as the assertion message, so a failing check shows why
            // Avest is not ready.
            Assert.True(AvcmWrapper.IsAvestReady(out var result), result.ToString());
        }

        [Fact]
        public void Current_KeepsBignCertificatesWithTheirAttributeCertificates()
        {
            // All certificates are listed, not only those with a private key, so the single one
            // left shows the filter on signature algorithm at work.
            AvCertificates.GetOnlyPrivateCerts = false;
            AvCertificates.RefreshCertsList();
            var cert = Assert.Single(AvCertificates.Current); // the CA's certificate (sha256RSA) is left out
            Assert.Equal(CryptTestStore.UserSerial, cert.SerialNumber);
            Assert.Equal("Test ca1", cert.SubjectStr);
            Assert.True(cert.IsLegal);
            var ac = Assert.Single(cert.AttribCertificates);
            Assert.Equal(CryptTestStore.AcSerial, ac.SerialNumber);
            // BaseSerial of the attribute certificate must name the holder certificate it was
            // issued for.
            Assert.Equal(cert.SerialNumber, ac.BaseSerial);
            Assert.True(ac.IsActive);
            Assert.Equal("Директор; Профессор", ac.Items["title"]); // two attributes of one type keep both values
        }

        [Fact]
        public void CreateSign_ThenVerify_FailsAfterTheFileChanges()
        {
            var dat = DataFile("Опись дела");
            var sig = dat + CryptoConstants.p7sExt;
            // Signs with the user's certificate picked by serial; when errors are reported, the
            // result's text becomes the message.
            var signed = AvcmWrapper.CreateSign(dat, sig, CryptTestStore.UserSerial);
            Assert.False(signed.IsHaveErrors, signed.ToString());
            using (var verifier = new AvVerifier())
            {
                var verified = verifier.Verify(dat, sig);
                Assert.False(verified.IsHaveErrors, verified.ToString());
                // Appending one byte to the data must make the same signature invalid and come
                // with a text explaining why.
                File.AppendAllText(dat, ".");
                var changed = verifier.Verify(dat, sig);
                Assert.Equal(AvCmResult.AVCMR_SIGN_INVALID, changed.Code);
                Assert.NotEmpty(changed.Text);
            }
        }

        [Fact]
        public void CreateSign_UnknownSerial_IsReportedNotThrown()
        {
            var dat = DataFile("x");
            // FFFF matches no certificate in the store, so the failure comes back in the result
            // with no code, and no .p7s file is left behind.
            var result = AvcmWrapper.CreateSign(dat, dat + ".p7s", "FFFF");
            Assert.True(result.IsHaveErrors);
            Assert.Null(result.Code);
            Assert.False(File.Exists(dat + ".p7s"));
        }

        [Fact]
        public void CreateSignWithAC_MakesAVerifiableSignature()
        {
            var dat = DataFile("Акт");
            var sig = dat + ".p7s";
            // The attribute certificate's serial comes first, then the serial of the user
            // certificate it belongs to.
            var signed = AvcmWrapper.CreateSignWithAC(dat, sig, CryptTestStore.AcSerial, CryptTestStore.UserSerial);
            Assert.False(signed.IsHaveErrors, signed.ToString());
            using (var verifier = new AvVerifier())
            {
                var verified = verifier.Verify(dat, sig);
                Assert.False(verified.IsHaveErrors, verified.ToString());
            }
        }

        [Fact]
        public void GetSignTime_ReadsTheSigningTimeOfACmsSignature()
        {
            var dat = DataFile("y");
            // Called with no serial; the store holds only one user certificate with a private key.
            Assert.False(AvcmWrapper.CreateSign(dat, dat + ".p7s").IsHaveErrors);
            // The signature goes in as Base64 of the .p7s bytes; the window runs from five minutes
            // back to one minute ahead to allow for slow runs and clock steps.
            var time = GeneralLogic.GetSignTime(Convert.ToBase64String(File.ReadAllBytes(dat + ".p7s")));
            Assert.InRange(time.Value, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void CheckHashOfFile_TrueForItsHash_FalseAfterAChange()
        {
            var dat = DataFile("Дело 1");
            var hash = HashHelper.CalcBeltOfFile(dat);
            // The hash comes back as 64 uppercase hex digits, that is 32 bytes.
            Assert.Matches("^[0-9A-F]{64}$", hash);
            Assert.True(HashHelper.CheckHashOfFile(dat, hash));
            File.AppendAllText(dat, "2");
            Assert.False(HashHelper.CheckHashOfFile(dat, hash));
            // A missing file throws instead of giving an empty or null hash.
            Assert.Throws<FileNotFoundException>(() => HashHelper.CalcBeltOfFile(dat + ".none"));
            // A file another reader holds open is hashed all the same.
            using (new FileStream(dat, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.True(HashHelper.CheckHashOfFile(dat, HashHelper.CalcBeltOfFile(dat)));
        }

        [Fact]
        public void CalcBeltOfContent_HashesTheTextAsItsFile()
        {
            var hash = HashHelper.CalcBeltOfFile(DataFile("Дело №1"));
            Assert.Equal(hash, HashHelper.CalcBeltOfContent("Дело №1"));
            // The array overload hashes its parts as one text: "Дело" followed by " №1" gives the
            // same hash as the whole string.
            Assert.Equal(hash, HashHelper.CalcBeltOfContent(new[] { "Дело", " №1" }));
            // Lists hashed at the same time each get their own hash.
            var texts = Enumerable.Range(0, 40).Select(i => "Дело №" + i).ToArray();
            // Forty texts are hashed one by one first, then again on eight threads in order; equal
            // arrays show that parallel calls do not mix their state.
            var expected = texts.Select(t => HashHelper.CalcBeltOfContent(t)).ToArray();
            Assert.Equal(expected, texts.AsParallel().AsOrdered().WithDegreeOfParallelism(8).Select(t => HashHelper.CalcBeltOfContent(new[] { t })).ToArray());
        }

        [Fact]
        public void CrlHelper_GetList_KeepsOnlyTheNationalCasCrl()
        {
            // Of the two CRLs in the store, only the one whose CA carries the key id CrlHelper
            // looks for comes back, with its two revoked entries.
            var crl = Assert.Single(CrlHelper.GetList());
            Assert.Equal("Test ca1", crl.CN);
            Assert.Equal(2, crl.EntriesCount);
            Assert.InRange(crl.AvailFrom, DateTime.Now.AddHours(-1), DateTime.Now.AddMinutes(1));
            // The fixture issues CRLs with default_crl_days=30, so NextUpdate falls thirty days
            // after AvailFrom; comparing in UTC keeps a daylight-saving change out of it.
            Assert.Equal(crl.AvailFrom.ToUniversalTime().AddDays(30), crl.NextUpdate.ToUniversalTime());
        }

        [Fact]
        public void RevokeHelper_GetCrl_ReadsEveryByCrlWithItsEntries()
        {
            // Both CRLs are read, in no fixed order, so the names are sorted before comparing.
            RevokeHelper.GetCrl(out var lists);
            Assert.Equal(new[] { "Test ca1", "Test ca2" }, lists.Select(x => x.CN).OrderBy(x => x));
            var ca1 = lists.Single(x => x.CN == "Test ca1");
            Assert.Equal(CryptTestStore.Ca1Revoked, ca1.Certs.Select(x => x.Serial));
            // In the fixture's index file the first serial was revoked three days ago and the
            // second two days ago, so the list is ordered oldest first.
            Assert.True(ca1.Certs[0].RevokeTs < ca1.Certs[1].RevokeTs);
            Assert.All(ca1.Certs, x => Assert.NotEmpty(x.Reason));
            // The tooltip carries the CA's key id in the same lowercase hex form as
            // CryptTestStore.CaKeyId.
            Assert.Contains(CryptTestStore.CaKeyId, ca1.Tooltip);
        }

        [Fact]
        public void SelectAttribCert_ShowsTheDialog_AndReturnsTheChosenCertificate()
        {
            AvCertificates.UseAttribCertsIfExists = true;
            AvCertificates.RefreshCertsList();
            var cert = AvCertificates.Current.Single();
            var ticks = 0;
            // A WinForms timer ticks on this thread's message loop while the modal dialog runs
            // inside SelectAttribCert. Every 200 ms it presses accept, and once it has done so
            // more than twenty times with the dialog still open it closes the dialog, so the test
            // cannot hang.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<SelectAtrCertDialog>().FirstOrDefault();
                    if (dialog == null) return;
                    ((Button)dialog.AcceptButton).PerformClick(); // enabled once the first row is selected
                    if (++ticks > 20) dialog.Close();
                };
                timer.Start();
                // The object returned must be the certificate's first attribute certificate
                // itself, not a copy.
                Assert.Same(cert.AttribCertificates[0], AvCertificates.SelectAttribCert(cert));
            }
        }
    }
}
