/*
 * Fills a Word template with electronic signature details and exports the result to PDF. The
 * constructor makes sure the output directory exists. CreateReport opens the template path
 * returned by ExtractTemplate in a hidden Word instance, writes each model's date and certificate
 * text into the document's first table, exports table.pdf and quits Word. A single model with a
 * blank date and certificate produces a notice instead of table data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Word;

namespace SolteTia.Reports
{
  public class EdsTableReport : BaseReportService
  {
    /// <summary>
    /// Путь для сохранения отчета
    /// </summary>
    private readonly string _saveLocation;
    /// <summary>
    /// Конструктор класса
    /// </summary>
    /// <param name="saveDirectory">Путь для сохранения отчета</param>
    public EdsTableReport(string saveDirectory)
    {
      if (!Directory.Exists(saveDirectory))
        Directory.CreateDirectory(saveDirectory);
      _saveLocation = saveDirectory;
    }
    /// <summary>
    /// Метод формирования отчета
    /// </summary>
    /// <param name="edsModels">Информация для отчета</param>
    /// <returns>Путь к сформированному файлу</returns>
    public string CreateReport(List<TableEdsModel> edsModels)
    {
      var templateName = "EdsTableTemplate";

      var templatePath = ExtractTemplate(templateName + ".dot");

      // The file name is fixed, so each report replaces the previous table.pdf in the same
      // directory.
      var saveFilePath = Path.Combine(_saveLocation, "table.pdf");

      var wordApp = new Microsoft.Office.Interop.Word.Application {Visible = false};

      var wordDocuments = wordApp.Documents;

      var wordDoc = wordDocuments.Open(templatePath);

      var wordTable = wordDoc.Tables[1];

      var firstRun = true;

      // An empty list skips both branches and exports the template unchanged, and a null list
      // throws at Count.
      if (edsModels.Count == 1
          && string.IsNullOrWhiteSpace(edsModels.FirstOrDefault().CertInfo)
          && string.IsNullOrWhiteSpace(edsModels.FirstOrDefault().EdsDate))
      {
        wordTable.Cell(1, 1).Range.Text = "Отсутствует ЭЦП на исходном файле";
      }
      else
      {
        foreach (var edsInfo in edsModels)
        {
          if (firstRun)
          {
            wordTable.Cell(2, 2).Range.Text = edsInfo.EdsDate;
            wordTable.Cell(3, 2).Range.Text = edsInfo.CertInfo;
            firstRun = false;
            wordTable = wordDoc.Tables[1];
          }
          else
          {
            // For each further entry the table is copied and pasted after a line break, then
            // Tables[1] is read again before its cells are overwritten with this entry's values.
            wordTable.Select();
            wordApp.Selection.Copy();
            wordApp.Selection.MoveDown(WdUnits.wdLine, 1);
            wordApp.Selection.InsertBreak(WdBreakType.wdLineBreak);
            wordApp.Selection.PasteAndFormat(WdRecoveryType.wdPasteDefault);
            wordTable = wordDoc.Tables[1];
            wordTable.Cell(2, 2).Range.Text = edsInfo.EdsDate;
            wordTable.Cell(3, 2).Range.Text = edsInfo.CertInfo;
          }
        }
      }

      object missing = System.Reflection.Missing.Value;
      wordDoc.ExportAsFixedFormat(saveFilePath, WdExportFormat.wdExportFormatPDF);
      wordDoc.Close(ref missing, ref missing, ref missing);
      wordDoc = null;

      wordApp.Quit(ref missing, ref missing, ref missing);
      wordApp = null;

      return saveFilePath;

    }
  }
}
