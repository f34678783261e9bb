/*
 * Produces the RKK report by driving Word through COM. CreateForRC extracts two templates, starts
 * a hidden Word instance, opens RKK.dot, runs its Start macro with the card data and the output
 * paths, then closes the document and quits Word without saving. ConvertSigContentFromBase64String
 * turns a text-armored PKCS7 signature file into binary in place.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Word;
using MELVILIA.AIS.EosDelo;
using MELVILIA.AIS.Logger.Clients;
using System.Reflection;
using EdExtensions;

namespace SolteTia.Reports
{
    public class RkkReportGenerator : BaseReportService
    {
        private readonly string _saveLocation;
        private readonly string _errorSaveDir;
        /// <summary>
        /// Both directories are created when absent, including missing parents.
        /// </summary>
        public RkkReportGenerator(string saveDirectory, string errorSaveDir)
        {
            if (!Directory.Exists(saveDirectory)) Directory.CreateDirectory(saveDirectory);
            if (!Directory.Exists(errorSaveDir)) Directory.CreateDirectory(errorSaveDir);

            _saveLocation = saveDirectory;
            _errorSaveDir = errorSaveDir;
        }

        public string CreateForRC(object rc, DocRcModel rcModel)
        {
            object oMissing = Missing.Value;

            ArchiveKeepengLogger.Write("        Выгрузка шаблона RKK.dot");
            string path_RKK_dot = ExtractTemplate("RKK.dot");
            ArchiveKeepengLogger.Write("        Шаблон выгружен: " + path_RKK_dot);

            System.Threading.Thread.Sleep(2000);

            ArchiveKeepengLogger.Write("        Выгрузка шаблона RKK_data.dot");
            // RKK_data.dot is only extracted here; this method never opens it.
            string path_RKK_data_dot = ExtractTemplate("RKK_data.dot");
            ArchiveKeepengLogger.Write("        Шаблон выгружен: " + path_RKK_data_dot);

            // The output names are fixed, so every call targets the same РКК.pdf and РКК.doc in
            // their directories.
            string pdfSavePath = Path.Combine(_saveLocation, "РКК.pdf");
            ArchiveKeepengLogger.Write("        Путь для сохранения РКК: " + pdfSavePath);

            string pdfSavePathErr = Path.Combine(_errorSaveDir, "РКК.doc");
            ArchiveKeepengLogger.Write("        Путь для ошибочного РКК: " + _errorSaveDir);

            //Создание word
            ArchiveKeepengLogger.Write("        Создание процесса Word");
            Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
            wordApp.Visible = false;

            ArchiveKeepengLogger.Write("        Открытие шаблона");            
            Documents wordDocuments = wordApp.Documents;

            Microsoft.Office.Interop.Word.Document wordDoc = wordDocuments.Open(path_RKK_dot);

            var arg1 = rcModel.Isn;
            var arg2 = (int)rcModel.DocKind;
            var arg3 = DeloProvider.HeadWrapper.HeadLink;
            var arg4 = pdfSavePath;
            var arg5 = pdfSavePathErr;
            ArchiveKeepengLogger.Write(string.Format("        Запуск макроса: arg1 - {0}; arg2 - {1}; arg3 - {2}; arg4 - {3}; arg5 - {4}", arg1, arg2, arg3.ToString(), arg4, arg5));
            // Calls the macro Start with five arguments: the Isn, the document kind as int, the
            // head link, the PDF path and the error path; the remaining optional slots get
            // Missing.Value so Word treats them as omitted.
            wordApp.Run("Start", arg1, arg2, arg3, arg4, arg5, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

            //закрытие
            ArchiveKeepengLogger.Write("        Закрытие документа");
            // wdDoNotSaveChanges keeps the extracted template file unchanged.
            wordDoc.Close(Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges, ref oMissing, ref oMissing);
            wordDoc = null;             
            
            ArchiveKeepengLogger.Write("        Выход из приложения");
            wordApp.Quit(Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges, ref oMissing, ref oMissing);
            wordApp = null;

            // The path is returned without checking that the macro created the file.
            return pdfSavePath;
        }

        /// <summary>
        /// Strips the PKCS7 armor lines and every line break; if the rest is valid Base64 the
        /// decoded bytes replace the file, otherwise the file stays unchanged.
        /// </summary>
        public static void ConvertSigContentFromBase64String(string sigPath)
        {
            //Подписанный РКК

           var base64 = System.IO.File.ReadAllText(sigPath);

           base64 = base64.Replace("----- BEGIN PKCS7 SIGNED -----", string.Empty);
           base64 = base64.Replace("----- END PKCS7 SIGNED -----", string.Empty);
           // CRLF pairs go first, then lone CR and LF; spaces are kept.
           base64 = base64.Replace("\r\n", string.Empty);
           base64 = base64.Replace("\r", string.Empty);
           base64 = base64.Replace("\n", string.Empty);

           if (base64.IsBase64String())
           {
               byte[] data = Convert.FromBase64String(base64);//BASE64
               System.IO.File.WriteAllBytes(sigPath, data);

           }
        }

        /// <summary>
        /// Returns false for null and for DBNull, true for any other value.
        /// </summary>
        private static bool CheckOnNull(object value)
        {
            if (value == null)
                return false;
            else if (value is System.DBNull)
                return false;
            else
                return true;
        }
    }
}
