using EdExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using SolteTia.Extensions;

namespace SolteTia.Reports.Logic
{
    /// <summary>
    /// Fills the .dotx inventory templates through the Open XML SDK without starting Word.
    /// </summary>
    public sealed class DocxReportGenerator : BaseReportService
    {
        private readonly string _saveLocation;
        public DocxReportGenerator(string saveDirectory)
        {
            if (!Directory.Exists(saveDirectory)) Directory.CreateDirectory(saveDirectory);
            _saveLocation = saveDirectory;
        }

        /// <summary>
        /// Опись внутренней структуры электронного дела по "Шаблон описи внутренней структуры электронного дела"
        /// </summary>
        /// <param name="docNumer">Номер дела</param>
        /// <param name="docsCount">Количество документов</param>
        /// <param name="filesCount">Количество файлов</param>
        /// <param name="filesSizes">Суммарный размер файлов</param>
        /// <param name="creatorDuty">Должность лица составившего</param>
        /// <param name="creatorFio">ФИО лица составившего</param>
        /// <param name="rDate">Дата составления</param>
        /// <param name="tableData">Внутренняя опись</param>
        public string CreateFor_InnerInventory(string fileName,
            string docNumer,
            int docsCount,
            int filesCount,
            decimal filesSizes,
            string creatorDuty,
            string creatorFio,
            DateTime rDate,
            ITableRowsContainer tableData)
        {
            // The resource must be named "InnerInventory.dotx" under Templates.
            string processingTemplateName = "InnerInventory";
            string path = ExtractTemplate(processingTemplateName + ".dotx");

            // Saved under a random GUID with a .bin extension, so each call writes a new file.
            string savePath = Path.Combine(_saveLocation, Guid.NewGuid().ToString() + ".bin");

            // CreateFromTemplate produces a document from the .dotx, which SaveAndClose then
            // writes to savePath.
            using (WordprocessingDocument wdDoc = WordprocessingDocument.CreateFromTemplate(path))
            {
                //определяем все закладки из шаблонного документа
                var bookmarkStarts = GetBookmarks(wdDoc);

                //словарь "закладка:её новое значение"
                var userValues = new Dictionary<string, string>()
                {
                    {  "eDocNum", docNumer + "  "},
                    {  "dCount", docsCount.ToString()},
                    {  "fCount", filesCount.ToString()},
                    {  "fSizes", filesSizes.ToString()},
                    {  "duty", creatorDuty},
                    {  "fio", creatorFio},
                    {  "date", rDate.ToShortDateString()},
                };

                // Bookmarks are filled before the table so bookmark lookups stay on the template
                // text.
                ReplaceBookmarksWithUserValues(bookmarkStarts, userValues);

                Body docBody = wdDoc.MainDocumentPart.Document.Body;
                // The first table in the body is the data table; its last row must be the row
                // template.
                Table docTable = docBody.Descendants<Table>().First();

                FillTable(docTable, tableData);

                SaveAndClose(wdDoc, savePath);
            }

            return savePath;
        }

        /// <summary>
        /// Опись эл. дел по "Шаблон описи электронных дел"
        /// работает с xml-структурой текста, заложенной в формате docx.
        /// Актив.док - "шаблон описи объектов гос. классификации v02.dot", с скоторого снята копия мета-разметки и перенесена в docx-шаблон
        /// </summary>
        /// <param name="headOrgTitle">Наименование "Вышестоящей организации"</param>
        /// <param name="headDepTitle">Наименование "Согласовавшего подразделения"</param>
        /// <param name="headBossDuty">Должность руководителя, согласовашего опись</param>
        /// <param name="headBossFio">ФИО руководителя, согласовашего опись</param>
        /// <param name="headApproveDate">Дата согласования описи</param>
        /// <param name="opisNumber">Номер описи</param>
        /// <param name="deloCat">Категория дел</param>
        /// <param name="yearZa">Опись за год</param>
        /// <param name="vnesenoCount">Внесено</param>
        /// <param name="deloNumFrom">Номер дела С</param>
        /// <param name="deloNumTo">Номер дела ПО</param>
        /// <param name="dutyCreator">Должность название структурного подразделения формирующего дела</param>
        /// <param name="fioCreator">ФИО лица составившего опись</param>
        /// <param name="dateCreator">Дата составления описи</param>
        /// <param name="protoDep">Подразделение рассмотревшее опись в ЭК</param>
        /// <param name="n1">Дата среза</param>
        /// <param name="n2">Номер среза</param>
        /// <param name="giveCount">Передал: Кол-во</param>
        /// <param name="giveDuty">Передал: Должность лица передавшего</param>
        /// <param name="giveFio">Передал: ФИО передавшего</param>
        /// <param name="giveDate">Передал: Дата передачи</param>
        /// <param name="takeCount">Пренял: Кол-во</param>
        /// <param name="takeDuty">Пренял: Должность лица принявшего</param>
        /// <param name="takeFio">Пренял: ФИО лица принявшего</param>
        /// <param name="takeDate">Пренял: Дата принятия</param>
        /// <param name="isHaveEK">Опись проверялась и согласовалась на ЭК</param>
        /// <param name="tableData">Данные с таблицы</param>
        /// <param name="isPermanentStorage">шаблон описи для ПХ</param>
        public string CreateFor_EDocOpis(string headOrgTitle,
            string headDepTitle,
            string headBossDuty,
            string headBossFio,
            DateTime? headApproveDate,
            string opisNumber,
            string deloCat,
            int yearZa,
            int vnesenoCount,
            int deloNumFrom,
            int deloNumTo,
            string dutyCreator,
            string fioCreator,
            DateTime? dateCreator,
            string protoDep,
            DateTime? n1,
            string n2,
            int giveCount,
            string giveDuty,
            string giveFio,
            DateTime? giveDate,
            int takeCount,
            string takeDuty,
            string takeFio,
            DateTime? takeDate,
            bool isHaveEK,
            ITableRowsContainer tableData,
            bool isPermanentStorage
            )
        {
            // The permanent-storage flag selects between the two templates; both must have the
            // same bookmark names and table layout.
            string templateName = "";
            if (isPermanentStorage) templateName = "EDocInventoryPermanent";
            else templateName = "EDocInventory";

            //распаковка шаблона                  
            string path = ExtractTemplate(templateName + ".dotx");
            
            // The name has a seconds-resolution timestamp, so two calls in the same second
            // overwrite the same file.
            string savePath = Path.Combine(_saveLocation, string.Format("Опись электронных дел {0:yy-MM-dd HH-mm-ss}.docx", DateTime.Now));

            using (WordprocessingDocument wdDoc = WordprocessingDocument.CreateFromTemplate(path))
            {
                //определяем все закладки из шаблонного документа
                var bookmarkStarts = GetBookmarks(wdDoc);

                // Null text fields are turned into "" so no empty values are written.
                var userValues = new Dictionary<string, string>()
                {
                    {  "orgTitle", headOrgTitle},
                    {  "depTitle", headDepTitle},
                    {  "bossDuty", headBossDuty},
                    {  "bossFio", headBossFio},
                    {  "repDate", !headApproveDate.HasValue ? "" : headApproveDate.Value.ToShortDateString() },
                    {  "opisNumber", opisNumber},
                    {  "deloCat", deloCat},
                    {  "dateZa", yearZa.ToString()},
                    {  "vnesenoCount", vnesenoCount.ToString() + " (" + vnesenoCount.IntToRuString() + ") "},
                    {  "dFrom", deloNumFrom.ToString()},
                    {  "dTo", deloNumTo.ToString()},
                    {  "dutyFioPosition", dutyCreator ?? ""},
                    {  "dutyFioCreator", fioCreator ?? ""},
                    {  "dateCreator", !dateCreator.HasValue ? DateTime.Now.ToShortDateString() : dateCreator.Value.ToShortDateString() },
                    {  "giveCount", giveCount == 0 ? "           " : giveCount.ToString() + " (" + giveCount.IntToRuString() + ") "},
                    {  "giveDutyFio", giveFio ?? ""},
                    {  "giveDutyPosition", giveDuty ?? ""},
                    {  "giveDate", !giveDate.HasValue ? "" : giveDate.Value.ToShortDateString() },
                    {  "takeCount", takeCount == 0 ? "           " : takeCount.ToString() + " (" + takeCount.IntToRuString() + ") "},
                    {  "takeDutyPosition", takeDuty ?? ""},
                    {  "takeDutyFio", takeFio ?? ""},
                    {  "takeDate", !takeDate.HasValue ? "" : takeDate.Value.ToShortDateString() }
                };

                //если документ прошел согласование на ЭК, то добавляет в документ необходимые данные
                if (isHaveEK)
                {
                    // Skipped silently if the template has no "ek" bookmark or no run follows it.
                    if (bookmarkStarts.ContainsKey("ek"))
                    {
                        //перемещение к закладке и добавление текста
                        Run eK_Bookmark = bookmarkStarts["ek"].NextSibling<Run>();
                        if (eK_Bookmark != null)
                        {
                            // The dash "№" and number are added only when a date is given;
                            // otherwise spaces leave room to fill in by hand.
                            Text n1Txt = new Text(n1 == null ? "          " : n1.Value.ToShortDateString() + " № " + n2);
                            Run n1Run = new Run(n1Txt);

                            Text protoDepTxt = new Text(protoDep ?? "");
                            Run protoDepRun = new Run(protoDepTxt);

                            Text protEKTxt = new Text("Протокол заседания ЭК");
                            Run protoEKRun = new Run(protEKTxt);

                            Text doConsTxt = new Text("СОГЛАСОВАНО <**>");
                            Run doConsRun = new Run(doConsTxt);

                            // Each insert goes directly after the bookmark run, so the order is
                            // reversed: in the document the result reads break, "СОГЛАСОВАНО
                            // <**>", break, protocol title, break, department, break, date and
                            // number, break. Each break sits in a run of its own.
                            eK_Bookmark.InsertAfterSelf(new Run(new Break()));
                            eK_Bookmark.InsertAfterSelf(n1Run);
                            eK_Bookmark.InsertAfterSelf(new Run(new Break()));
                            eK_Bookmark.InsertAfterSelf(protoDepRun);
                            eK_Bookmark.InsertAfterSelf(new Run(new Break()));
                            eK_Bookmark.InsertAfterSelf(protoEKRun);
                            eK_Bookmark.InsertAfterSelf(new Run(new Break()));
                            eK_Bookmark.InsertAfterSelf(doConsRun);
                            eK_Bookmark.InsertAfterSelf(new Run(new Break()));
                        }
                    }
                }

                //взамена данных из словаря на значение закладки в шаблоне
                ReplaceBookmarksWithUserValues(bookmarkStarts, userValues);

                //заполнение таблицы данными итоговыми
                Body docBody = wdDoc.MainDocumentPart.Document.Body;
                // The data table is the second table in the body; FirstOrDefault yields null if
                // there is only one, and FillTable then fails.
                Table docTable = docBody.Descendants<Table>().Skip(1).FirstOrDefault(); //в прошлых типовых описях не было второй статичной таблицы, у неё индекс первой

                FillTable(docTable, tableData);

                SaveAndClose(wdDoc, savePath);
            }

            return savePath;
        }
    }
}
