/*
 * Runs the client's steps in one pass against the archive service and the EDMS. It first sets the
 * process-wide GeneralConstants and calls UpdateDirectories before Folder_TEMP and Folder_EXPORT
 * are read. It then builds an acceptance inventory XML, signs it with the first Avest certificate,
 * checks the signature and sends both files to the archive, reading the send record back by its
 * request id. Next it writes office.ini and the registry values the EDMS client library reads,
 * logs in and sets EosDeloVariables from the logged-in session. Last, it turns the documents of
 * one nomenclature case into an inner inventory report.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CryptProvider.Avest;
using DeloProvider;
using MELVILIA.AIS.Constants;
using MELVILIA.AIS.Database;
using MELVILIA.AIS.EosDelo;
using MELVILIA.AIS.ISProcessor;
using Microsoft.Win32;
using SolteTia.Enums;
using SolteTia.Reports;
using SolteTia.Reports.Logic;
using SolteTia.XPackets;

namespace Example
{
    /// <summary>
    /// Пример вызывающей программы: делает то, что делает клиентская часть, за один проход.
    /// Аргументы (необязательные): адрес сервиса интеграции с архивом.
    /// </summary>
    internal static class Program
    {
        private static async Task<int> Main(string[] args)
        {
            var settings = ConfigurationManager.AppSettings;
            // The first argument, when given, overrides the AisUrl application setting; further
            // arguments are not read.
            string aisUrl = args.Length > 0 ? args[0] : settings["AisUrl"];

            // Настройки процесса, как их задает клиентская часть при запуске.
            GeneralConstants.ActualConnStr = ConfigurationManager.ConnectionStrings["melvilia"].ConnectionString;
            GeneralConstants.IsDevMode = true;
            GeneralConstants.CurrentUserId = 1;
            GeneralConstants.SysVersion = "1.0";
            GeneralConstants.UpdateDirectories();

            // 1. Приемо-сдаточная опись, ее подпись и отправка в архив.
            string invPath = Path.Combine(GeneralConstants.Folder_TEMP, "inventory.xml");
            var inventory = new XDocForInventory().Create(StoreAttributeKind.Permanent, "Опись дел постоянного хранения", "Канцелярия",
                null, null, 1, new List<ArchiveKeepingItem> { new ArchiveKeepingItem("PEFyY2hpdmVLZWVwaW5nLz4=", "A1B2C3") });
            inventory.Save(invPath);

            StdCert cert = AvCertificates.Current.First();
            Console.WriteLine($"Сертификат: {cert.SubjectStr ?? cert.Subject}, серийный номер {cert.SerialNumber}");
            string sigPath = invPath + ".sig";
            // The signature goes to a separate file beside the inventory, named with .sig
            // appended; a failed signing ends the run with its text as the exception message.
            var signResult = AvcmWrapper.CreateSign(invPath, sigPath, cert.SerialNumber);
            if (signResult.IsHaveErrors)
                throw new Exception(signResult.Text);
            using (var verifier = new AvVerifier())
                Console.WriteLine("Проверка подписи: " + (verifier.Verify(invPath, sigPath).IsHaveErrors ? "ошибка" : "подпись верна"));

            // requestId comes back through out and is the key that the WEB_SENT_PACKAGES lookup
            // below uses.
            var reply = new AisSender(aisUrl).Send_AcceptanceInventory("SED-1", File.ReadAllBytes(invPath), File.ReadAllBytes(sigPath),
                DateTime.Now, "Иванов И.И.", "Архивист", null, null, new List<int>(), out Guid requestId);
            Console.WriteLine($"Ответ архива на пакет {requestId}:");
            // A null reply falls back to an empty array, so nothing is printed for it.
            foreach (var info in reply?.ListInformation ?? new MELVILIA.AIS.WebService.IntegraService.informationItem[0])
                Console.WriteLine($"  код {info.errorcode} {info.errortext} (опись {info.invIndex})");
            using (var context = new MELVILIAContext(0))
            {
                // First throws when no row with this PacketId exists; ReceivedPackage may be null,
                // and the answer id then prints empty.
                var sent = context.WEB_SENT_PACKAGES.First(x => x.PacketId == requestId);
                Console.WriteLine($"Запись об отправке: Id {sent.Id}, тип {sent.PackType}, результат {sent.SentResult}, ответ {sent.ReceivedPackage?.Id}");
            }

            // 2. Вход в СЭД через клиентскую библиотеку: параметры сервера в office.ini, путь к нему в реестре.
            string iniDir = Path.Combine(GeneralConstants.Folder_TEMP, "delo-ini");
            Directory.CreateDirectory(iniDir);
            File.WriteAllLines(Path.Combine(iniDir, "office.ini"),
                new[] { "[Server]", "ServerName=" + settings["DeloServer"], "Owner=" + settings["DeloOwner"], "DBMSType=2" });
            // Writing under HKEY_LOCAL_MACHINE needs administrator rights; SetValue creates the
            // key when it is missing.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo", "INI File Path", iniDir);
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\EOS\Delo", "INI File", "office.ini");

            IDeloProvider provider = DeloProviderMgr.GetProvider(DeloApiKind.EAPI);
            await provider.LoginAsync("True", null, null, settings["DeloUser"], settings["DeloPassword"]);
            Console.WriteLine($"Вход в СЭД: {HeadWrapper.ActiveUser.Name}, картотека {HeadWrapper.ActiveUserMainCard.Name}");
            // Параметры СЭД для запросов 012, как их задает клиентская часть после входа.
            EosDeloVariables.DeloSrv = settings["DeloServer"];
            EosDeloVariables.DeloDbs = settings["DeloOwner"];
            // Only the major part of the version is kept: "20.1.3" splits to "20", giving 20; a
            // non-numeric first part makes int.Parse throw.
            EosDeloVariables.DeloDbMainVersion = int.Parse(HeadWrapper.SystemVersion.Split('.')[0]);

            // 3. Документы дела и внутренняя опись по ним.
            var docs = SqlQueriesCustom.GetDocRCsByNomenclISN(int.Parse(settings["NomenclIsn"]));
            var table = new InnerInventoryV1ReportTable();
            int num = 0;
            foreach (var doc in docs)
            {
                Console.WriteLine($"  {doc.FREE_NUM} от {doc.DOC_DATE:dd.MM.yyyy} {doc.ANNOTAT} ({doc.Correspondent}), файлов {doc.RefFileNum}");
                // ++num numbers the rows from 1; the fifth and sixth cells are passed as 0 and an
                // empty string for every document.
                table.AddRow(++num, doc.DOC_DATE, doc.ANNOTAT, doc.RefFileNum, 0, "", doc.Note);
            }
            // The totals repeat what the rows hold: three documents with 2, 0 and 5 files give a
            // count of 3 and a file sum of 7.
            string report = new DocxReportGenerator(GeneralConstants.Folder_EXPORT).CreateFor_InnerInventory("Внутренняя опись", "01-01",
                docs.Count, docs.Sum(d => d.RefFileNum), 0, "Архивист", "Иванов И.И.", DateTime.Today, table);
            Console.WriteLine("Внутренняя опись: " + report);

            await provider.DisconnectAsync();
            return 0;
        }
    }
}
