/*
 * Writes an .xlsx file with the Open XML SDK, without running Excel. The constructor creates the
 * package, a workbook part and one worksheet part, and links that sheet under the given name.
 * Header and row methods each append a Row numbered by recordsCounter and fill it through
 * InsertCell, and data rows pass their text through ReplaceHexadecimalSymbols. Close can define
 * the RUBRIC named range from the final counter, then saves and closes the package, so it must be
 * the last call. Failures surface as exceptions rather than false results.
 */
using System;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace SolteTia.Reports
{
    public class ExcelReport
    {

        SpreadsheetDocument document;
        WorkbookPart workbookPart;
        SheetData sheetData;

        /// <summary>
        /// Index of the next row to append, starting at 1. The header itself takes row 1 and
        /// advances the counter, so after a header and n rows it is n + 2.
        /// </summary>
        uint recordsCounter = 1;

        /// <summary>
        /// Конструктор класса, принимающий параметры - путь создаваемого Эксель файла и имя листа
        /// </summary>
        /// <param name="path">Путь к файлу</param>
        /// <param name="workbookName">Имя листа</param>
        public ExcelReport(string path, string workbookName)
        {
            try
            {
                // Create a spreadsheet document by supplying the filepath.
                // AutoSave = false, Editable = true, and Type = xlsx.
                document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook, false);

                // Add a WorkbookPart to the document.
                workbookPart = document.AddWorkbookPart();
                // The workbook part needs its root Workbook element before a Sheets list can be
                // appended to it.
                workbookPart.Workbook = new Workbook();

                // Add a WorksheetPart to the WorkbookPart.
                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                // SheetData starts empty and is fetched again below as the shared target for all
                // rows.
                worksheetPart.Worksheet = new Worksheet(new SheetData());

                // Add Sheets to the Workbook.
                Sheets sheets = workbookPart.Workbook.AppendChild<Sheets>(new Sheets());

                // Append a new worksheet and associate it with the workbook.
                Sheet sheet = new Sheet()
                {
                    Id = workbookPart.GetIdOfPart(worksheetPart),
                    SheetId = 1,
                    Name = workbookName
                };

                // The Sheet entry ties the name shown in Excel to the worksheet part through its
                // relationship id. AddDocumentName's formula refers to a sheet named RUBRIC, so
                // workbookName must be that name for the range to resolve.
                sheets.Append(sheet);

                //Достаем страницу
                sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Добавляет в экселевский файл номера колонок словаря
        /// </summary>
        public void AddHeaderForDictionary()
        {
            Row row = new Row();
            // Takes the current counter as the row number and advances it, so calling a header
            // method after rows would put the titles below the data.
            row.RowIndex = recordsCounter++;
            sheetData.Append(row);
            InsertCell(row, 1, "NAME", CellValues.String);
            InsertCell(row, 2, "ISN", CellValues.String);
            InsertCell(row, 3, "ISN_HIGH", CellValues.String);
            InsertCell(row, 4, "IS_NODE", CellValues.String);
            InsertCell(row, 5, "WEIGHT", CellValues.String);
            InsertCell(row, 6, "PROTECTED", CellValues.String);
            InsertCell(row, 7, "DELETED", CellValues.String);
            InsertCell(row, 8, "RUBRIC_COD", CellValues.String);
            InsertCell(row, 9, "NOTES", CellValues.String);
        }
        /// <summary>
        /// Добавляет в экселевский файл номера колонок РК
        /// </summary>
        public void AddHeaderForRc()
        {
            Row row = new Row();
            row.RowIndex = recordsCounter++;
            sheetData.Append(row);
            InsertCell(row, 1, "Тип РК", CellValues.String);
            InsertCell(row, 2, "№ п/п", CellValues.String);
            InsertCell(row, 3, "Рег. №", CellValues.String);
            InsertCell(row, 4, "Рег. дата", CellValues.String);
            InsertCell(row, 5, "Заголовок", CellValues.String);
            InsertCell(row, 6, "Корреспондент", CellValues.String);
            InsertCell(row, 7, "Доступ", CellValues.String);
            InsertCell(row, 8, "ЭД", CellValues.String);
            InsertCell(row, 9, "Связ.", CellValues.String);
            InsertCell(row, 10, "Файлы", CellValues.String);
            InsertCell(row, 11, "Файлы без ЭЦП", CellValues.String);
            InsertCell(row, 12, "Примечание для ВО", CellValues.String);
        }
        /// <summary>
        /// Добавить строку в рубрикатор
        /// </summary>
        public void AddRow(string name, string code, string codeNum)
        {
            Row row = new Row();
            row.RowIndex = recordsCounter++;
            sheetData.Append(row);
            // Only name, code and codeNum vary, and the numeric columns get fixed values passed
            // through the same filter.
            InsertCell(row, 1, ReplaceHexadecimalSymbols(name), CellValues.String);
            InsertCell(row, 2, ReplaceHexadecimalSymbols("0"), CellValues.Number);
            InsertCell(row, 3, ReplaceHexadecimalSymbols("0"), CellValues.Number);
            InsertCell(row, 4, ReplaceHexadecimalSymbols("1"), CellValues.Number);
            // recordsCounter was already advanced above, so subtracting 1 gives this row's own
            // index: with a header first, the first data row is row 2 and gets weight 2.
            InsertCell(row, 5, ReplaceHexadecimalSymbols($"{recordsCounter - 1}"), CellValues.Number);
            InsertCell(row, 6, ReplaceHexadecimalSymbols("0"), CellValues.Number);
            InsertCell(row, 7, ReplaceHexadecimalSymbols("0"), CellValues.Number);
            InsertCell(row, 8, ReplaceHexadecimalSymbols(code), CellValues.String);
            // A null name, code or codeNum makes Regex.Replace throw ArgumentNullException, which
            // is not caught here and leaves the row partly filled.
            InsertCell(row, 9, ReplaceHexadecimalSymbols(codeNum), CellValues.String);
        }
        /// <summary>
        /// Добавить строку в РК
        /// </summary>
        public bool AddRowRC(string rcType, int number, string regNum, string regDate, string annotation,
            string corresp, string grif, string ed, string link, int files, string filesWitoutEds, string note)
        {
            try
            {
                Row row = new Row();
                row.RowIndex = recordsCounter++;
                sheetData.Append(row);
                InsertCell(row, 1, ReplaceHexadecimalSymbols(rcType), CellValues.String);
                InsertCell(row, 2, ReplaceHexadecimalSymbols(number.ToString()), CellValues.Number);
                InsertCell(row, 3, ReplaceHexadecimalSymbols(regNum), CellValues.String);
                InsertCell(row, 4, ReplaceHexadecimalSymbols(regDate), CellValues.String);
                InsertCell(row, 5, ReplaceHexadecimalSymbols(annotation), CellValues.String);
                InsertCell(row, 6, ReplaceHexadecimalSymbols(corresp), CellValues.String);
                InsertCell(row, 7, ReplaceHexadecimalSymbols(grif), CellValues.String);
                InsertCell(row, 8, ReplaceHexadecimalSymbols(ed), CellValues.String);
                InsertCell(row, 9, ReplaceHexadecimalSymbols(link), CellValues.String);
                InsertCell(row, 10, ReplaceHexadecimalSymbols(files.ToString()), CellValues.Number);
                InsertCell(row, 11, ReplaceHexadecimalSymbols(filesWitoutEds), CellValues.String);
                InsertCell(row, 12, ReplaceHexadecimalSymbols(note), CellValues.String);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a null argument reaching the regex, is rethrown with the
                // registration number and date to identify the record. By then the row may already
                // be appended and the counter advanced.
                throw new Exception($"Возникло исключение при записи данных по РК {regNum} от {regDate}: " + ex.ToString());
            }
        }
        /// <summary>
        /// Вспомогательный метод для вставки данных в строку
        /// </summary>
        /// <param name="row">Строка, куда будут вставлены данные</param>
        /// <param name="cell_num">Номер ячейки</param>
        /// <param name="val">Содержимое</param>
        /// <param name="type">Тип содержимого</param>
        private void InsertCell(Row row, int cell_num, string val, CellValues type)
        {
            Cell refCell = null;
            Cell cell = new Cell()
            {
                CellReference = ((char)('A' + cell_num - 1)).ToString() + row.RowIndex.ToString(),
            };
            // With a null reference element the cell is added at the end of the row, so cells must
            // be inserted in ascending column order, as every caller does.
            row.InsertBefore(cell, refCell);

            cell.CellValue = new CellValue(val);
            cell.DataType = new EnumValue<CellValues>(type);
        }
        /// <summary>
        /// Метод для замены скрытых символов, которые мигут содержаться в произвольной строке
        /// </summary>
        /// <param name="txt">Строка, в которой должны быть заменены скрытые символы</param>
        private string ReplaceHexadecimalSymbols(string txt)
        {
            // The class holds the C0 control characters other than tab, line feed and carriage
            // return, which XML 1.0 does not allow in text. Each one is replaced, so a string with
            // one such character between a and b becomes aNONPCb.
            string r = "([\x00-\x08\x0B\x0C\x0E-\x1F])";
            return Regex.Replace(txt, r, "NONPC", RegexOptions.Compiled);
        }
        /// <summary>
        /// Метод добавляет в документ именованную область
        /// </summary>
        bool AddDocumentName()
        {
            // The range ends at recordsCounter - 1, the last appended row: a header plus 3 rows
            // leaves the counter at 5 and gives A1:I4.
            DefinedName dn = new DefinedName()
            {
                Name = "RUBRIC",
                Text = $"RUBRIC!$A$1:$I${recordsCounter - 1}"
            };
            DefinedNames definedNames = new DefinedNames();
            definedNames.Append(dn);
            // Assigning a new DefinedNames element replaces any existing one, so RUBRIC is the
            // only defined name.
            workbookPart.Workbook.DefinedNames = definedNames;
            return true;
        }
        /// <summary>
        /// Метод завершает создание и закрывает файл на запись
        /// </summary>
        /// <param name="isAddDocName">True - добавляет именованную область (обязательно для словаря)</param>
        public bool Close(bool isAddDocName)
        {
            try
            {
                // The named range must be added before saving, since it reads the final counter
                // and has to be part of the saved workbook.
                if (isAddDocName)
                    AddDocumentName();
                workbookPart.Workbook.Save();
                document.Save();
                // After Close and Dispose the package is finished, so no row method may be called
                // afterwards.
                document.Close();
                document.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Возникло исключение при сохранении: " + ex.ToString());
            }
        }
    }
}
