/*
 * Builds an Excel workbook by driving a hidden Excel instance through COM automation. The
 * constructor creates a workbook with one sheet, a header method fills row 1 with column titles,
 * and each AddRow call writes the next row below it. The shared recordsCounter decides where each
 * row goes and, at save time, how far the optional RUBRIC named range reaches. The row methods,
 * Save and Close report failure by returning false instead of throwing. The expected order is
 * constructor, one header method, rows, Save, then Close or Dispose, both of which shut the
 * workbook and quit Excel.
 */
using System;
using ExcelInterop = Microsoft.Office.Interop.Excel;

namespace MELVILIA.AIS.App.Logic
{
    public class Excel : IDisposable
    {
        /// <summary>
        /// Live COM objects kept for the whole life of the object: every writing method goes
        /// through worksheet, and Close or Dispose must run for the Excel process to be told to
        /// quit.
        /// </summary>
        ExcelInterop.Application excel;
        ExcelInterop.Workbook workbook;
        ExcelInterop.Worksheet worksheet;

        /// <summary>
        /// Count of rows filled so far, header included. It starts at 1, and each successful AddRow
        /// or AddRowRC writes to row recordsCounter + 1 and then increments it, so after n data
        /// rows it equals n + 1, the index of the last filled row.
        /// </summary>
        int recordsCounter = 1;

        /// <summary>
        /// Конструктор класса, принимающий параметр - имя листа создаваемого Эксель файла
        /// </summary>
        /// <param name="worksheetName">Имя листа</param>
        public Excel(string worksheetName)
        {
            //Создаем экземпляр ЭкселАпп
            excel = new ExcelInterop.Application(); ;
            excel.Visible = false;
            // Without this, Excel could wait on a confirmation dialog, for instance when SaveAs
            // targets an existing file, and the hidden instance would block.
            excel.DisplayAlerts = false; //Убираем предупреждения
            // Makes Workbooks.Add create exactly one sheet, which the next line takes as Sheets[1]
            // (the index is 1-based).
            excel.SheetsInNewWorkbook = 1; //Указываем что на одном экселевском файле одинн лист
            workbook = excel.Workbooks.Add(Type.Missing);
            worksheet = (ExcelInterop.Worksheet)workbook.Sheets[1]; //Берем первый лист
            // A null, empty or whitespace name falls back to the sheet name "1".
            if (!String.IsNullOrWhiteSpace(worksheetName))
                worksheet.Name = worksheetName; //Переименовываем его
            else
                worksheet.Name = "1";
        }

        /// <summary>
        /// Добавляет в экселевский файл номера колонок словаря
        /// </summary>
        public void AddHeaderForDictionary()
        {
            worksheet.Cells[1, 1] = "NAME";
            worksheet.Cells[1, 2] = "ISN";
            worksheet.Cells[1, 3] = "ISN_HIGH";
            worksheet.Cells[1, 4] = "IS_NODE";
            worksheet.Cells[1, 5] = "WEIGHT";
            worksheet.Cells[1, 6] = "PROTECTED";
            worksheet.Cells[1, 7] = "DELETED";
            worksheet.Cells[1, 8] = "RUBRIC_COD";
            worksheet.Cells[1, 9] = "NOTES";
        }
        public void AddHeaderForRC()
        {
            worksheet.Cells[1, 1] = "Тип РК";
            worksheet.Cells[1, 2] = "№ п/п";
            worksheet.Cells[1, 3] = "Рег. №";
            worksheet.Cells[1, 4] = "Рег. дата";
            worksheet.Cells[1, 5] = "Заголовок";
            worksheet.Cells[1, 6] = "Корреспондент";
            worksheet.Cells[1, 7] = "Доступ";
            worksheet.Cells[1, 8] = "ЭД";
            worksheet.Cells[1, 9] = "Связ.";
            worksheet.Cells[1, 10] = "Файлы";
            worksheet.Cells[1, 11] = "Файлы без ЭЦП";
            worksheet.Cells[1, 12] = "Примечание для ВО";
        }

        /// <summary>
        /// Добавить именованную область
        /// </summary>
        bool AddDocumentName(string name)
        {
            try
            {
                workbook.Names.Add(name ?? "", $"=RUBRIC!$A$1:$I${recordsCounter}", true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Добавить строку
        /// </summary>
        public bool AddRow(string name, string code, string codeNum)
        {
            try
            {
                // The row is recordsCounter + 1 because row 1 holds the header, so the first call
                // writes row 2.
                worksheet.Cells[recordsCounter + 1, 1] = name;
                worksheet.Cells[recordsCounter + 1, 2] = "0";
                worksheet.Cells[recordsCounter + 1, 3] = "0";
                worksheet.Cells[recordsCounter + 1, 4] = "1";
                // WEIGHT is the running counter, so data rows get 1, 2, 3 in the order they are
                // added.
                worksheet.Cells[recordsCounter + 1, 5] = recordsCounter;
                worksheet.Cells[recordsCounter + 1, 6] = "0";
                worksheet.Cells[recordsCounter + 1, 7] = "0";
                worksheet.Cells[recordsCounter + 1, 8] = code;
                // The leading apostrophe makes Excel keep the code as text. A null codeNum throws
                // here, is caught and returns false without advancing the counter, so the cells
                // already written for that row get overwritten by the next call.
                worksheet.Cells[recordsCounter + 1, 9] = "'" + codeNum.ToString();
                recordsCounter++;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Добавить строку
        /// </summary>
        public bool AddRowRC(string rcType, int number, string regNum, string regDate, string annotation,
            string corresp, string grif, string ed, string link, int files, string filesWitoutEds, string note)
        {
            try
            {
                // Columns follow the order of the titles written by AddHeaderForRC, 1 to 12.
                worksheet.Cells[recordsCounter + 1, 1] = rcType;
                worksheet.Cells[recordsCounter + 1, 2] = number.ToString();
                worksheet.Cells[recordsCounter + 1, 3] = regNum;
                worksheet.Cells[recordsCounter + 1, 4] = regDate;
                worksheet.Cells[recordsCounter + 1, 5] = annotation;
                worksheet.Cells[recordsCounter + 1, 6] = corresp;
                worksheet.Cells[recordsCounter + 1, 7] = grif;
                worksheet.Cells[recordsCounter + 1, 8] = ed;
                worksheet.Cells[recordsCounter + 1, 9] = link;
                worksheet.Cells[recordsCounter + 1, 10] = files.ToString();
                worksheet.Cells[recordsCounter + 1, 11] = filesWitoutEds;
                worksheet.Cells[recordsCounter + 1, 12] = note;
                recordsCounter++;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Добавить строку
        /// </summary>
        public bool AddRow(string name, string isn, string isn_high, bool isNode, string weight, string code)
        {
            try
            {
                worksheet.Cells[recordsCounter + 1, 1] = name;
                worksheet.Cells[recordsCounter + 1, 2] = isn;
                worksheet.Cells[recordsCounter + 1, 3] = isn_high;
                // The flag is stored as the text "1" or "0", matching the IS_NODE column of
                // AddHeaderForDictionary.
                worksheet.Cells[recordsCounter + 1, 4] = isNode ? "1" : "0";
                worksheet.Cells[recordsCounter + 1, 5] = weight;
                worksheet.Cells[recordsCounter + 1, 6] = "0";
                worksheet.Cells[recordsCounter + 1, 7] = "0";
                worksheet.Cells[recordsCounter + 1, 8] = code;
                // Only the text prefix is written, so the NOTES cell shows no visible value.
                worksheet.Cells[recordsCounter + 1, 9] = "'";
                recordsCounter++;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Save(string path, bool addDocNames)
        {
            try
            {
                // A named range that could not be added fails the save.
                if (addDocNames && !AddDocumentName("RUBRIC"))
                    return false;
                // A null path is passed on as an empty string, and any exception from SaveAs, as
                // from the named range step, ends in false.
                workbook.SaveAs(path ?? "");
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Close()
        {
            try
            {
                // Closes this workbook first, then any others the instance still holds, and
                // finally quits Excel. An exception at any step skips the rest and returns false.
                workbook.Close();
                excel.Workbooks.Close();
                excel.Quit();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Repeats the Close sequence but swallows every exception, so calling it after Close, when
        /// the workbook is already closed, does not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                workbook.Close();
                excel.Workbooks.Close();
                excel.Quit();
            }
            catch { }
        }
    }
}
