/*
 * Runs the AIS send and receive paths end to end against a local integration service and checks
 * what lands in the database and in the exchange folders. The class fixture starts one service
 * process per test class, points the static OUT and IN folders at a fresh temporary directory, and
 * hands its URL to a shared sender. Each test sends through the sender or calls the request and
 * response processors directly, then opens a new context to read back the sent package, its linked
 * received package, their info items and the files named after them. Tests share the static
 * folders and database, so the collection runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MELVILIA.AIS.Constants;
using MELVILIA.AIS.Database;
using MELVILIA.AIS.ISProcessor;
using MELVILIA.AIS.WebService.IntegraService;
using SolteTia.Enums;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Starts the integration-service stand-in (stubs/IntegrationService) on 127.0.0.1 and a free port.</summary>
    public sealed class IntegrationServiceFixture : IDisposable
    {
        /// <summary>
        /// The service process; it is started in the constructor and killed on dispose.
        /// </summary>
        private readonly Process _process;

        public IntegrationServiceFixture()
        {
            AisDb.Use();
            // A new folder for each fixture keeps files from earlier runs out of the existence
            // checks. It is not created here.
            string dir = Path.Combine(Path.GetTempPath(), "ais-tests-" + Guid.NewGuid().ToString("N"));
            GeneralConstants.Folder_OUT = Path.Combine(dir, "OUT");
            GeneralConstants.Folder_IN = Path.Combine(dir, "IN");
            // The port is free when it is probed, and the service is told to listen on it through
            // its command-line argument.
            Url = "http://127.0.0.1:" + FreePort() + "/";
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IntegrationService.exe");
            // Under Mono the executable cannot be started directly, so "mono" is run with the
            // quoted path and the URL as arguments; otherwise the executable gets the URL alone.
            bool mono = Type.GetType("Mono.Runtime") != null;
            _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + Url) { UseShellExecute = false });
            var port = new Uri(Url).Port;
            // Polls until the service accepts a TCP connection, at most 100 tries with 100 ms
            // sleeps (about ten seconds). If no try succeeds, the constructor still returns
            // without an error.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
        }

        public string Url { get; }

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused loopback port, which is read back and
        /// released. Besides the fixture, the failure test uses it to build an address with no
        /// listener.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose() => _process.Kill();
    }

    /// <summary>The sends use the static folders and connection of GeneralConstants, so they run apart from other classes.</summary>
    [CollectionDefinition("AIS", DisableParallelization = true)]
    public class AisCollection
    {
    }

    [Collection("AIS")]
    public class IsProcessorTests : IClassFixture<IntegrationServiceFixture>
    {
        private readonly AisSender _sender;

        public IsProcessorTests(IntegrationServiceFixture service)
        {
            _sender = new AisSender(service.Url);
        }

        /// <summary>
        /// Parses the string id and finds the sent row with that PacketId; First throws when the
        /// send left no row.
        /// </summary>
        private static WEB_SENT_PACKAGE Sent(MELVILIAContext context, string packetId)
        {
            Guid id = Guid.Parse(packetId);
            return context.WEB_SENT_PACKAGES.First(x => x.PacketId == id);
        }

        /// <summary>
        /// Builds the OUT file name from the upper-case packet id, the pack type and the request
        /// type joined by three underscores. For example, a registration gives
        /// "&lt;ID&gt;___RegistrationPackels___packageRegSystemRequest.xml".
        /// </summary>
        private static string OutFile(WEB_SENT_PACKAGE sent, string requestType) =>
            Path.Combine(GeneralConstants.Folder_OUT, $"{sent.PacketId.ToString().ToUpper()}___{sent.PackType}___{requestType}.xml");

        /// <summary>
        /// Builds the IN file name from the reply's idpackage and type and the reply's runtime
        /// class name, so a registration reply ends in "___packageRegSystemResponse.xml".
        /// </summary>
        private static string InFile(abstractPackageResponse reply) =>
            Path.Combine(GeneralConstants.Folder_IN, $"{reply.idpackage}___{reply.type}___{reply.GetType().Name}.xml");

        /// <summary>
        /// Sends an acceptance inventory with fixed organisation code, a 2000-byte array, a fixed
        /// timestamp and fixed signer strings. Only the document and the element ids vary between
        /// tests.
        /// </summary>
        private saveInventoryResponse SendInventory(byte[] document, out Guid requestId, List<int> sentElmIds = null) =>
            _sender.Send_AcceptanceInventory("SED-1", document, Enumerable.Repeat((byte)7, 2000).ToArray(), new DateTime(2024, 3, 5, 14, 7, 9),
                "Иванов И.И.", "архивист", null, null, sentElmIds, out requestId);

        [Fact]
        public void Send_RegistrationOrganization_StoresRequestReplyAndFiles()
        {
            // The out values are the request timestamp and id; the id is what the sent row is
            // stored under.
            var reply = _sender.Send_RegistrationOrganization("SED-1", "ООО \"Ромашка\"", "190000001", "190000002", out string rqTs, out string rqId);

            Assert.Equal("000", reply.ListInformation.Single().errorcode);
            using (var context = new MELVILIAContext(0))
            {
                WEB_SENT_PACKAGE sent = Sent(context, rqId);
                Assert.Equal(PackageType.RegistrationPackels, sent.PackType);
                Assert.Equal(SentPackageResultKind.OK, sent.SentResult);
                Assert.Equal(7, sent.CREATE_WHO);
                // The stored body is read as UTF-8 XML, and the same text must have been written
                // to the OUT file.
                string xml = Encoding.UTF8.GetString(sent.PackageBody.Data);
                Assert.Contains("ООО \"Ромашка\"", xml);
                Assert.Contains("<unpf>190000002</unpf>", xml);
                Assert.Equal(Guid.Parse(reply.idpackage), sent.ReceivedPackage.PacketId);
                Assert.False(sent.ReceivedPackage.IsError);
                Assert.Equal("000", sent.ReceivedPackage.InfoItems.Single().ErrorCode);
                Assert.Equal(xml, File.ReadAllText(OutFile(sent, "packageRegSystemRequest")));
                Assert.Contains(reply.idpackage, File.ReadAllText(InFile(reply)));
            }
        }

        [Fact]
        public void Send_AcceptanceInventory_LinksElementsAndStoresInventoryIndex()
        {
            // A bare element row is saved first so its database id can be passed to the send and
            // its link checked afterwards.
            int elementId;
            using (var context = new MELVILIAContext(0))
            {
                var element = new WEB_SENT_PACKAGE_ELEMENT { NumberInPackage = 1 };
                context.WEB_SENT_PACKAGES_ELEMENTS.Add(element);
                context.SaveChanges();
                elementId = element.Id;
            }

            var reply = SendInventory(Encoding.UTF8.GetBytes("<Inventory><Title>Опись 1</Title></Inventory>"), out Guid requestId, new List<int> { elementId });

            informationItem item = reply.ListInformation.Single();
            Assert.Equal("000", item.errorcode);
            using (var context = new MELVILIAContext(0))
            {
                WEB_SENT_PACKAGE sent = Sent(context, requestId.ToString());
                Assert.Equal(requestId, sent.PacketIdPSO);
                Assert.Equal(SentPackageResultKind.OK, sent.SentResult);
                // After the send, the element created above must point at the new sent package.
                Assert.Equal(sent.Id, context.WEB_SENT_PACKAGES_ELEMENTS.First(x => x.Id == elementId).SentPackage.Id);
                WEB_RECEIVED_PACKAGE_ELEMENT stored = sent.ReceivedPackage.InfoItems.Single();
                Assert.Equal(item.invIndex, stored.InvIndexInv);
                Assert.Equal("1", stored.ExtIndexInv);
                Assert.Contains("<Signature>", Encoding.UTF8.GetString(sent.PackageBody.Data));
                Assert.True(File.Exists(OutFile(sent, "saveInventoryRequest")));
                Assert.True(File.Exists(InFile(reply)));
            }
        }

        [Fact]
        public void Send_AcceptanceInventory_RefusedDocument_EndsAsErrorWithReason()
        {
            // A body that is not XML makes the service answer with code 104 in place of an
            // inventory index.
            var reply = SendInventory(Encoding.UTF8.GetBytes("не XML"), out Guid requestId);

            Assert.Equal("104", reply.ListInformation.Single().errorcode);
            using (var context = new MELVILIAContext(0))
            {
                WEB_SENT_PACKAGE sent = Sent(context, requestId.ToString());
                Assert.Equal(SentPackageResultKind.ERROR, sent.SentResult);
                // The deny reason is the reply's code, a colon and the error text.
                Assert.StartsWith("104: Опись не является XML-документом", sent.RequestDenyReason);
                Assert.True(sent.ReceivedPackage.IsError);
            }
        }

        [Fact]
        public void Send_InnerInventory_StoresAkIndexOfEachItem()
        {
            // Two inner inventories go in, and one Information entry per item is expected back.
            var reply = _sender.Send_InnerInventory("SED-1", new[] { new innerInventory(), new innerInventory() }, Guid.NewGuid(), null, null, null);

            Assert.Equal(2, reply.ListInformation.Length);
            using (var context = new MELVILIAContext(0))
            {
                Guid replyId = Guid.Parse(reply.idpackage);
                WEB_RECEIVED_PACKAGE received = context.WEB_RECEIVED_PACKAGES.First(x => x.PacketId == replyId);
                // The stored AkIndexDelo values must equal the reply's akIndex values in the same
                // order.
                Assert.Equal(reply.ListInformation.Select(x => x.akIndex), received.InfoItems.Select(x => x.AkIndexDelo));
                Assert.Equal(PackageType.InnerInventory, received.PackType);
                Assert.True(File.Exists(InFile(reply)));
            }
        }

        [Fact]
        public void Send_TransferCompletedAndStatus_FollowTheHeldInventory()
        {
            // The inventory id is the invIndex of the first reply item, parsed as a long. The same
            // PSO request id is used for the later status and completion calls.
            long inventoryId = long.Parse(SendInventory(Encoding.UTF8.GetBytes("<Inventory/>"), out Guid psoRequestId).ListInformation[0].invIndex);

            // Before completion the status is expected to be "200"; after the completion call it
            // is "220".
            var status = _sender.Send_GetAcceptanceInventoryStatus("SED-1", inventoryId, psoRequestId, null, null);
            Assert.Equal("200", status.Inventory.Status);
            var done = _sender.Send_InventoriesTransferCompleted("SED-1", new[] { inventoryId }, psoRequestId, null, null);
            Assert.Equal("000", done.ListInformation.Single().errorcode);
            status = _sender.Send_GetAcceptanceInventoryStatus("SED-1", inventoryId, psoRequestId, null, null);

            Assert.Equal(inventoryId, status.Inventory.InventoryId);
            using (var context = new MELVILIAContext(0))
            {
                Guid replyId = Guid.Parse(status.idpackage);
                // The second status reply overwrote status, so the stored element checked here
                // belongs to that reply.
                WEB_RECEIVED_PACKAGE_ELEMENT stored = context.WEB_RECEIVED_PACKAGES.First(x => x.PacketId == replyId).InfoItems.Single();
                Assert.Equal("220", stored.StatusInv);
                Assert.Equal(inventoryId.ToString(), stored.InvIndexInv);
                Assert.Equal(status.Inventory.Comment, stored.CommentInv);
                Guid doneId = Guid.Parse(done.idpackage);
                // The completion request is found through its linked received package, because
                // only the reply id is known here.
                WEB_SENT_PACKAGE sentDone = context.WEB_SENT_PACKAGES.First(x => x.ReceivedPackage.PacketId == doneId);
                Assert.Equal(PackageType.InvTransferCompleted, sentDone.PackType);
                Assert.Equal(psoRequestId, sentDone.PacketIdPSO);
                Assert.True(File.Exists(OutFile(sentDone, "inventoryTransferCompletedRequest")));
            }
        }

        [Fact]
        public void Send_ToAddressWithoutListener_IsStoredAsFailure()
        {
            // A sender pointed at a freshly released port with nothing listening, so the send
            // fails at the transport level.
            var sender = new AisSender("http://127.0.0.1:" + IntegrationServiceFixture.FreePort() + "/");

            var reply = sender.Send_RegistrationOrganization("SED-1", "ООО", "1", "2", out _, out string rqId);

            // A failed transport yields a null reply, a _2Failure row with a non-empty reason and
            // no received package.
            Assert.Null(reply);
            using (var context = new MELVILIAContext(0))
            {
                WEB_SENT_PACKAGE sent = Sent(context, rqId);
                Assert.Equal(SentPackageResultKind._2Failure, sent.SentResult);
                Assert.False(string.IsNullOrEmpty(sent.RequestDenyReason));
                Assert.Null(sent.ReceivedPackage);
            }
        }

        [Fact]
        public void ProcessRequestByManual_ThenEoResponse_RecordsBothAndParsesInformation()
        {
            Guid requestId = Guid.NewGuid();
            var sentAt = new DateTime(2024, 3, 5, 14, 7, 9);
            // Records a manual send with body "<ElectronicObject/>" and returns its row id through
            // sentId.
            RequestProcessor.ProcessRequest_ByManual(requestId, sentAt, null, null, null, "<ElectronicObject/>", null, null, out int? sentId);
            // A multipart body with boundary "uuid:1+id=1" wrapping a SOAP envelope with two
            // Information entries, one with code 000 and one with code 201.
            string raw = "--uuid:1+id=1\r\nContent-Type: application/xop+xml\r\n\r\n"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><r>"
                + "<Information errorcode=\"000\" errortext=\"\" extIndex=\"1\" akIndex=\"AK-1\" eoIndex=\"EO-1\"/>"
                + "<Information errorcode=\"201\" errortext=\"нет файла\" extIndex=\"2\" akIndex=\"AK-1\" eoIndex=\"\"/>"
                + "</r></soap:Body></soap:Envelope>\r\n--uuid:1+id=1--";

            // With one entry at 201 the method returns false and the sent row ends as ERROR.
            bool ok = ResponseProcessor.ProcessEoResponse(raw, requestId, sentAt, out int recPackId);

            Assert.False(ok);
            using (var context = new MELVILIAContext(0))
            {
                WEB_SENT_PACKAGE sent = context.WEB_SENT_PACKAGES.First(x => x.Id == sentId);
                Assert.Equal(PackageType.PackageManual, sent.PackType);
                Assert.Equal("<ElectronicObject/>", Encoding.UTF8.GetString(sent.PackageBody.Data));
                Assert.Equal(SentPackageResultKind.ERROR, sent.SentResult);
                // The reason joins every entry as "code: text" with "; ", even the 000 entry with
                // empty text, giving "000: ; 201: нет файла".
                Assert.Equal("000: ; 201: нет файла", sent.RequestDenyReason);
                Assert.Equal(recPackId, sent.ReceivedPackage.Id);
                // Info items keep the order of the Information entries, including the empty
                // eoIndex of the second one.
                Assert.Equal(new[] { "EO-1", "" }, sent.ReceivedPackage.InfoItems.Select(x => x.EoIndexDoc));
                Assert.Equal(new[] { "1", "2" }, sent.ReceivedPackage.InfoItems.Select(x => x.ExtIndexDoc));
                Assert.True(File.Exists(OutFile(sent, "eo")));
                // The raw response is saved unchanged under the upper-case request id with
                // ELECTRONIC_OBJECT and SavePackageEOResponse in the name.
                Assert.Equal(raw, File.ReadAllText(Path.Combine(GeneralConstants.Folder_IN, requestId.ToString().ToUpper() + "___ELECTRONIC_OBJECT___SavePackageEOResponse.xml")));
            }
        }

        [Fact]
        public void ProcessResponseStandart_ReplyWithoutInformation_CountsAsAccepted()
        {
            Guid requestId = Guid.NewGuid();
            RequestProcessor.ProcessRequest_ByManual(requestId, DateTime.Now, null, null, null, "<x/>", null, null, out int? sentId);
            // A reply with header fields only and no ListInformation set.
            var reply = new packageRegSystemResponse { idpackage = Guid.NewGuid().ToString().ToUpper(), dateoftransmission = "2024-03-05 14:07:09", type = "RegistrationPackels" };

            // Without Information entries the request still counts as OK and no info items are
            // stored.
            ResponseProcessor.ProcessResponseStandart(reply, requestId.ToString());

            using (var context = new MELVILIAContext(0))
            {
                WEB_SENT_PACKAGE sent = context.WEB_SENT_PACKAGES.First(x => x.Id == sentId);
                Assert.Equal(SentPackageResultKind.OK, sent.SentResult);
                Assert.Empty(sent.ReceivedPackage.InfoItems);
            }
        }
    }
}
