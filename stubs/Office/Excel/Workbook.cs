// Stand-in for Excel's Workbook (COM automation, Microsoft.Office.Interop.Excel): keeps its sheets in memory and writes them
// to an .xlsx file with DocumentFormat.OpenXml on SaveAs.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Keeps a workbook's sheets in memory as cell-value maps and, on SaveAs, writes them and their
    /// defined names to an .xlsx file.
    /// </summary>
    public class Workbook
    {
        private readonly Workbooks _owner;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();
        private readonly WorkbookNames _names = new WorkbookNames();

        internal Workbook(Workbooks owner, int sheetsCount)
        {
            _owner = owner;
            // Sheets always get Russian names ("Лист1", …), whereas Excel names them in its
            // interface language.
            for (int i = 1; i <= sheetsCount; i++)
                _sheets.Add(new Worksheet("Лист" + i));
            Sheets = new Sheets(_sheets);
        }

        public Sheets Sheets { get; }

        public Names Names => _names;

        /// <summary>Writes the workbook as .xlsx: a value set as a number or as text that reads as a number is a number,
        /// other text is text, and a leading apostrophe keeps the rest as text (as Excel does).</summary>
        public void SaveAs(object Filename)
        {
            using (var document = SpreadsheetDocument.Create((string)Filename, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                var sheets = new S.Sheets();
                uint sheetId = 1;
                foreach (var worksheet in _sheets)
                {
                    var sheetData = new S.SheetData();
                    foreach (var row in worksheet.Cells.Values.GroupBy(c => c.Key.Row))
                        sheetData.Append(new S.Row(row.Select(c => NewCell(c.Key.Row, c.Key.Column, c.Value))) { RowIndex = (uint)row.Key });
                    var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    worksheetPart.Worksheet = new S.Worksheet(sheetData);
                    sheets.Append(new S.Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = sheetId++, Name = worksheet.Name });
                }
                workbookPart.Workbook = new S.Workbook(sheets);
                if (_names.RefersTo.Count > 0)
                    workbookPart.Workbook.Append(new S.DefinedNames(_names.RefersTo.Select(n => new S.DefinedName(n.Value.TrimStart('=')) { Name = n.Key })));
            }
        }

        public void Close() => _owner.Remove(this);

        private static S.Cell NewCell(int row, int column, object value)
        {
            var cell = new S.Cell { CellReference = ColumnName(column) + row };
            string text = System.Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            // Only a sign and a decimal point in invariant culture make a number here, whereas
            // Excel also reads exponents, thousands separators and dates by locale.
            if (text.StartsWith("'"))
                text = text.Substring(1);
            else if (decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _))
            {
                cell.CellValue = new S.CellValue(text);
                return cell;
            }
            cell.DataType = S.CellValues.InlineString;
            cell.InlineString = new S.InlineString(new S.Text(text));
            return cell;
        }

        private static string ColumnName(int column) =>
            (column > 26 ? ColumnName((column - 1) / 26) : "") + (char)('A' + (column - 1) % 26);
    }
}
