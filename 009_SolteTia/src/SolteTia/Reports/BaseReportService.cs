/*
 * Shared helpers for building Word reports from templates embedded in the assembly, using the Open
 * XML SDK. A caller extracts a template to the temp folder, opens it, maps its bookmarks with
 * GetBookmarks, writes values into them with ReplaceBookmarksWithUserValues, fills a table with
 * FillTable, and ends with SaveAndClose, which detaches the template reference and writes the
 * result to a new path.
 */
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Linq;
using System.Reflection;

namespace SolteTia.Reports
{
    public abstract class BaseReportService
    {
        private const string CONST_FONT = "Times New Roman";

        internal string ExtractTemplate(string templateFileNameWithExt)
        {
            string tempPath = Path.GetTempPath();
            Assembly assembly = Assembly.GetExecutingAssembly();
            string extractedFileFullPath = Path.Combine(tempPath, templateFileNameWithExt);

            // The simple name is the part of FullName before the first comma, e.g.
            // "SolteTia.Reports, Version=..." gives "SolteTia.Reports".
            Stream templateRes = assembly.GetManifestResourceStream(assembly.FullName.Split(',')[0] + ".Templates." + templateFileNameWithExt);
            if (templateRes == null)
            {
                throw new System.Exception("Ресурс " + templateFileNameWithExt + " не найден.");
            }
            using (FileStream templateFile = File.Create(extractedFileFullPath))
            {
                templateRes.Seek(0, SeekOrigin.Begin);
                templateRes.CopyTo(templateFile);
                templateFile.Close();
            }
            templateRes.Close();

            return extractedFileFullPath;
        }

        /// <summary>
        /// If two bookmarks share a name, the indexer keeps the later one in document order instead
        /// of throwing.
        /// </summary>
        internal Dictionary<string, BookmarkStart> GetBookmarks(WordprocessingDocument doc)
        {
            Dictionary<string, BookmarkStart> result = new Dictionary<string, BookmarkStart>();

            //получение всех закладок в документе
            var bookmarkStarts = doc.MainDocumentPart.RootElement.Descendants<BookmarkStart>();
            foreach (BookmarkStart item in bookmarkStarts)
                result[item.Name] = item;

            return result;
        }

        /// <summary>
        /// Only bookmarks named in userValues change, and extra keys are ignored. The value
        /// replaces the text of the first Text in the next Run sibling of the BookmarkStart;
        /// further Text elements stay, and a bookmark with no following Run is left as is.
        /// </summary>
        internal void ReplaceBookmarksWithUserValues(Dictionary<string, BookmarkStart> docBookmarkStarts, Dictionary<string, string> userValues)
        {
            foreach (BookmarkStart bookmark in docBookmarkStarts.Values)
            {
                if (userValues.ContainsKey(bookmark.Name))
                {
                    //то, что мы запишем в документ вместо закладки
                    var userValue = userValues[bookmark.Name];

                    //получение непосредственно того места, куда будем записывать
                    Run bookmarkRun = bookmark.NextSibling<Run>();

                    //получение *первого* текстового поля 
                    if (bookmarkRun != null)
                    {                        
                        Text bookmarkText = bookmarkRun.GetFirstChild<Text>();

                        //замена закладки на новый текст
                        bookmarkText.Text = userValue;
                    }
                }
            }
        }

        internal void FillTable(Table docTable, ITableRowsContainer container)
        {
            // The table's last child is the template row; each data row is a deep clone of it, so
            // cell properties and borders carry over.
            TableRow templateRow = docTable.ChildElements.LastOrDefault() as TableRow;
            foreach (RowData row in container.Rows)
            {
                OpenXmlElement lastRow = templateRow.CloneNode(true);
                // Value i is appended to the first paragraph of child i of the clone; e.g. an
                // eight-value row from EDocInventoryV1ReportTable.AddRow fills children 0 to 7.
                for (int i = 0; i < row.CellsValues.Count; i++)
                {
                    // FontSize is given in half-points, so 26 means 13 pt.
                    RunProperties cellRP = new RunProperties(
                        new RunFonts()
                        {
                            Ascii = CONST_FONT,
                            ComplexScript = CONST_FONT, 
                            EastAsia = CONST_FONT,
                            HighAnsi = CONST_FONT
                        },                                                
                        new FontSize() { Val = "26" });
                    Run cellRun = new Run(cellRP, new Text(row.CellsValues[i]));

                    TableCell recCell = lastRow.ChildElements[i] as TableCell;
                    Paragraph p = recCell.Elements<Paragraph>().First();
                    p.Append(cellRun);
                }
                // Rows are appended in container order after the template row, which is removed
                // once after the loop; an empty container leaves the table without it.
                docTable.Append(lastRow);
            }

            //удаление шаблонной строки <w:tr>, заполненой метаданными - ровно один раз чтобы не словить exception
            templateRow.Remove();
        }

        /// <summary>
        /// SaveAs writes a new package at savePath and that copy is closed here; the opened
        /// document itself is left to the caller's using block.
        /// </summary>
        internal void SaveAndClose(WordprocessingDocument doc, string savePath)
        {
            //этот код убирает ссылку на шаблон из файла settings.xml, чтобы при открытии документа не подтягивался шаблон вместе с макросами
            DocumentSettingsPart settingsPart = doc.MainDocumentPart.DocumentSettingsPart;
            Settings settings = settingsPart.Settings;
            AttachedTemplate attachedTmp = settings.GetFirstChild<AttachedTemplate>();
            settings.RemoveChild<AttachedTemplate>(attachedTmp);

            doc.SaveAs(savePath).Close();
        }
    }
}
