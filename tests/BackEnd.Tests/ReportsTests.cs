/*
 * Builds Excel, Word and PDF reports and reads them back with Open XML and PdfPig to check cell
 * texts, defined names, bookmark text, table rows and signature tables. Each test writes into its
 * own new temporary directory from NewDir. The RC card test connects a document-system session
 * first and always disconnects it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DeloProvider;
using DocumentFormat.OpenXml.Packaging;
using MELVILIA.AIS.EosDelo;
using MELVILIA.AIS.App.Logic;
using SolteTia.Reports;
using SolteTia.Reports.Logic;
using UglyToad.PdfPig;
using Xunit;
using S = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace BackEnd.Tests
{
    public class ReportsTests
    {
        /// <summary>
        /// A GUID-named folder per call keeps tests from seeing each other's files.
        /// </summary>
        private static string NewDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "reports-" + Guid.NewGuid())).FullName;

        /// <summary>Cell texts by reference (A1) and the defined names of the first sheet.</summary>
        private static (Dictionary<string, string> Cells, Dictionary<string, string> Names) ReadXlsx(string path)
        {
            using (var doc = SpreadsheetDocument.Open(path, false))
            {
                // Takes the inline string when present, otherwise the cell value text.
                // ToDictionary throws if a cell reference repeats.
                var cells = doc.WorkbookPart.WorksheetParts.First().Worksheet.Descendants<S.Cell>()
                    .ToDictionary(c => c.CellReference.Value, c => c.InlineString?.InnerText ?? c.CellValue?.Text);
                var names = doc.WorkbookPart.Workbook.Descendants<S.DefinedName>().ToDictionary(n => n.Name.Value, n => n.Text);
                return (cells, names);
            }
        }

        /// <summary>
        /// Turns each table row into the inner texts of its cells, header row included.
        /// </summary>
        private static List<List<string>> Rows(W.Table table) =>
            table.Elements<W.TableRow>().Select(r => r.Elements<W.TableCell>().Select(c => c.InnerText).ToList()).ToList();

        [Fact]
        public void ExcelReport_Dictionary_KeepsAmpersandLeadingZerosAndNamesTheRange()
        {
            string path = Path.Combine(NewDir(), "rubric.xlsx");
            var report = new ExcelReport(path, "RUBRIC");
            // A header row plus two data rows fill rows 1 to 3 over columns A to I, so the named
            // range is expected to be RUBRIC!$A$1:$I$3.
            report.AddHeaderForDictionary();
            // The ampersand and the leading zeros of "007" must survive as text.
            report.AddRow("Связь & почта", "01", "007");
            report.AddRow("Кадры", "02", "010");
            report.Close(true);

            var (cells, names) = ReadXlsx(path);
            Assert.Equal("RUBRIC_COD", cells["H1"]);
            Assert.Equal("Связь & почта", cells["A2"]);
            Assert.Equal("007", cells["I2"]);
            Assert.Equal("RUBRIC!$A$1:$I$3", names["RUBRIC"]);
        }

        [Fact]
        public void ExcelReport_RcList_HasNoRubricName()
        {
            string path = Path.Combine(NewDir(), "rc.xlsx");
            var report = new ExcelReport(path, "РК");
            report.AddHeaderForRc();
            report.AddRowRC("Входящие", 1, "12/3-4", "01.02.2024", "О поставке", "ООО Ромашка", "Общий", "Да", "2", 3, "1", "без ЭЦП");
            // Saved with false, and the workbook is expected to have no defined names.
            report.Close(false);

            var (cells, names) = ReadXlsx(path);
            Assert.Equal("Примечание для ВО", cells["L1"]);
            Assert.Equal("12/3-4", cells["C2"]);
            Assert.Equal("3", cells["J2"]);
            Assert.Empty(names);
        }

        [Fact]
        public void Excel_Dictionary_ThroughExcelStandIn()
        {
            string path = Path.Combine(NewDir(), "rubric.xlsx");
            var excel = new Excel("RUBRIC");
            excel.AddHeaderForDictionary();
            Assert.True(excel.AddRow("Связь & почта", "01", "007"));
            // The extra arguments fill more columns; column B of row 3 is expected to hold "15".
            Assert.True(excel.AddRow("Кадры", "15", "3", true, "2", "02"));
            Assert.True(excel.Save(path, true));
            Assert.True(excel.Close());

            var (cells, names) = ReadXlsx(path);
            Assert.Equal("Связь & почта", cells["A2"]);
            Assert.Equal("007", cells["I2"]);
            Assert.Equal("15", cells["B3"]);
            Assert.Equal("RUBRIC!$A$1:$I$3", names["RUBRIC"]);
        }

        [Fact]
        public void Excel_RcList_ThroughExcelStandIn()
        {
            string path = Path.Combine(NewDir(), "rc.xlsx");
            // The instance is disposed by the using block and is not closed explicitly.
            using (var excel = new Excel(null))
            {
                excel.AddHeaderForRC();
                Assert.True(excel.AddRowRC("Входящие", 1, "12/3-4", "01.02.2024", "О поставке", "ООО Ромашка", "Общий", "Да", "2", 3, "1", "без ЭЦП"));
                Assert.True(excel.Save(path, false));
            }

            var (cells, names) = ReadXlsx(path);
            Assert.Equal("Тип РК", cells["A1"]);
            Assert.Equal("ООО Ромашка", cells["F2"]);
            Assert.Empty(names);
        }

        [Fact]
        public void InnerInventory_FillsBookmarksAndRows()
        {
            var table = new InnerInventoryV1ReportTable();
            table.AddRow(1, new DateTime(2024, 2, 1), "Письмо о поставке", 2, 2048, "A1B2C3", "копия");
            // Returns the path of the written document; the numbers, names and date go into the
            // document text.
            string path = new DocxReportGenerator(NewDir()).CreateFor_InnerInventory("x", "12-3", 1, 2, 2048m, "Архивист", "Иванов И.И.", new DateTime(2024, 3, 5), table);

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                string text = doc.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("12-3", text);
                Assert.Contains("Иванов И.И.", text);
                // The saved settings must not reference an attached template.
                Assert.Null(doc.MainDocumentPart.DocumentSettingsPart.Settings.GetFirstChild<W.AttachedTemplate>());
                var rows = Rows(doc.MainDocumentPart.Document.Body.Descendants<W.Table>().First());
                // One header row plus the one added row. The date cell uses ToShortDateString, so
                // the expected text follows the current culture.
                Assert.Equal(2, rows.Count);
                Assert.Equal(new[] { "1", new DateTime(2024, 2, 1).ToShortDateString(), "Письмо о поставке", "2", "2048", "A1B2C3", "копия" }, rows[1]);
            }
        }

        [Fact]
        public void InnerInventory_NoRows_LeavesOnlyTheHeader()
        {
            // With an empty table, the first table keeps only its header row.
            string path = new DocxReportGenerator(NewDir()).CreateFor_InnerInventory("x", "1", 0, 0, 0m, "Архивист", "Иванов И.И.", DateTime.Today, new InnerInventoryV1ReportTable());

            using (var doc = WordprocessingDocument.Open(path, false))
                Assert.Single(doc.MainDocumentPart.Document.Body.Descendants<W.Table>().First().Elements<W.TableRow>());
        }

        [Fact]
        public void EDocOpis_WithApproval_FillsEightColumns()
        {
            var table = new EDocInventoryV1ReportTable();
            table.AddRow(1, "01-05", "Приказы", "2023", 12, 4096, 10, "");
            // A long positional list; the true flag near the end comes with the approval block,
            // and the last flag chooses between the eight- and seven-column row layout.
            string path = new DocxReportGenerator(NewDir()).CreateFor_EDocOpis("Министерство", "Отдел", "Директор", "Петров П.П.", new DateTime(2024, 1, 9),
                "7", "временного хранения", 2023, 1, 1, 1, "Делопроизводитель", "Сидорова С.С.", null, "Архив", new DateTime(2024, 1, 15), "4",
                1, "Делопроизводитель", "Сидорова С.С.", null, 0, null, null, null, true, table, false);

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                string text = doc.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Петров П.П.", text);
                // The count is written with its word form in parentheses.
                Assert.Contains("1 (один)", text);
                Assert.Contains("СОГЛАСОВАНО <**>", text);
                Assert.Contains(new DateTime(2024, 1, 15).ToShortDateString() + " № 4", text);
                // The approval's breaks sit in runs, as the schema wants.
                Assert.DoesNotContain(doc.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().SelectMany(p => p.ChildElements), e => e.LocalName == "br");
                // The rows are read from the second table in the body.
                var rows = Rows(doc.MainDocumentPart.Document.Body.Descendants<W.Table>().ElementAt(1));
                Assert.Equal(new[] { "1", "01-05", "Приказы", "2023", "12", "4096", "10", "" }, rows.Last());
            }
        }

        [Fact]
        public void EDocOpis_Permanent_WithoutApproval_FillsSevenColumns()
        {
            var table = new EDocInventoryV1ReportTable();
            // The null title is expected to come out as an empty cell.
            table.AddRow7(1, "01-01", null, "2020-2023", 40, 81920, "ЭП");
            string path = new DocxReportGenerator(NewDir()).CreateFor_EDocOpis("Министерство", "Отдел", "Директор", "Петров П.П.", null,
                "1", "постоянного хранения", 2023, 1, 1, 1, null, null, null, null, null, null, 0, null, null, null, 0, null, null, null, false, table, true);

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                Assert.DoesNotContain("СОГЛАСОВАНО", doc.MainDocumentPart.Document.Body.InnerText);
                var rows = Rows(doc.MainDocumentPart.Document.Body.Descendants<W.Table>().ElementAt(1));
                Assert.Equal(new[] { "1", "01-01", "", "2020-2023", "40", "81920", "ЭП" }, rows.Last());
            }
        }

        [Fact]
        public void EdsTableReport_WritesOneTablePerSignatureToPdf()
        {
            string path = new EdsTableReport(NewDir()).CreateReport(new List<TableEdsModel>
            {
                new TableEdsModel("01.02.2024 10:00", "Иванов Иван, серийный номер 1A2B"),
                new TableEdsModel("02.02.2024 11:30", "Петров Петр, серийный номер 3C4D")
            });

            using (var pdf = PdfDocument.Open(path))
            {
                // Page texts are joined with spaces removed, so the checks do not depend on how
                // the PDF text is spaced.
                string text = string.Concat(pdf.GetPages().Select(p => p.Text)).Replace(" ", "");
                // Counting the heading by splitting and subtracting one: two signatures give three
                // pieces, so two headings.
                Assert.Equal(2, text.Split(new[] { "Датаподписи" }, StringSplitOptions.None).Length - 1);
                Assert.Contains("01.02.202410:00", text);
                Assert.Contains("ИвановИван,серийныйномер1A2B", text);
                Assert.Contains("ПетровПетр,серийныйномер3C4D", text);
            }
        }

        [Fact]
        public void ConvertSigContentFromBase64String_TakesUnixLineEnds()
        {
            // 100 bytes encode to 136 base64 characters, split after 64 to make two lines with LF
            // endings between armour lines.
            byte[] der = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();
            string b64 = Convert.ToBase64String(der);
            string path = Path.Combine(NewDir(), "rkk.sig");
            File.WriteAllText(path, "----- BEGIN PKCS7 SIGNED -----\n" + b64.Substring(0, 64) + "\n" + b64.Substring(64) + "\n----- END PKCS7 SIGNED -----\n");

            RkkReportGenerator.ConvertSigContentFromBase64String(path);

            // The file is rewritten in place and must then hold the original bytes.
            Assert.Equal(der, File.ReadAllBytes(path));
        }

        [Fact]
        public void CreateForRC_StopsAtTheMacroThatCannotBeHad()
        {
            // The caller's session on the EDMS stand-in, logged in with office.ini.
            DeloSetup.Reset();
            Assert.True(HeadWrapper.Connect(true, null, null, DeloSetup.User, DeloSetup.Password));
            try
            {
                string dir = NewDir();
                var rc = new DocRcModel(4711, RcType.Входящий, 1, "12/3-4", DateTime.Today, "О поставке", "ООО Ромашка", "Общий", 1, 0, 1, 0, null, null, null);

                // Generation stops with a COMException, whose message is expected to name the
                // "Start" macro, the card id and type, and the target PDF path.
                var e = Assert.Throws<COMException>(() => new RkkReportGenerator(dir, Path.Combine(dir, "err")).CreateForRC(null, rc));

                Assert.Contains("\"Start\"", e.Message);
                Assert.Contains("4711; 1; ", e.Message);
                Assert.Contains(Path.Combine(dir, "РКК.pdf"), e.Message);
            }
            finally
            {
                // Disconnect runs even when an assertion fails, so the next test starts without a
                // session.
                HeadWrapper.Disconnect();
            }
        }
    }
}
