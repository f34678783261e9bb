// Stand-in for Word's Document (COM automation, Microsoft.Office.Interop.Word): an Open XML document held in memory
// (DocumentFormat.OpenXml); ExportAsFixedFormat hands it to LibreOffice (soffice --headless --convert-to pdf).
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        private readonly Documents _owner;
        private readonly WordprocessingDocument _package;

        internal Document(Documents owner, Selection selection, string fileName)
        {
            _owner = owner;
            var stream = new MemoryStream();
            using (var file = File.OpenRead(fileName))
                file.CopyTo(stream);
            _package = WordprocessingDocument.Open(stream, true);
            Tables = new Tables(_package.MainDocumentPart.Document.Body, selection);
        }

        public Tables Tables { get; }

        /// <summary>Writes the document as PDF (the only format the callers ask for) through LibreOffice.</summary>
        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat)
        {
            string work = Path.Combine(Path.GetTempPath(), "soffice-" + Guid.NewGuid());
            Directory.CreateDirectory(work);
            try
            {
                string docx = Path.Combine(work, "document.docx");
                using (var copy = (WordprocessingDocument)_package.Clone(docx))
                    copy.ChangeDocumentType(DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
                // ExportFormat is never read: this stub always writes PDF, while Word writes XPS
                // when given wdExportFormatXPS.
                var start = new ProcessStartInfo("soffice", $"--headless -env:UserInstallation=file://{work}/profile --convert-to pdf --outdir \"{work}\" \"{docx}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                string output;
                using (var soffice = Process.Start(start))
                {
                    output = soffice.StandardOutput.ReadToEnd() + soffice.StandardError.ReadToEnd();
                    soffice.WaitForExit();
                }
                string pdf = Path.Combine(work, "document.pdf");
                if (!File.Exists(pdf))
                    throw new COMException("LibreOffice не создал PDF: " + output);
                File.Copy(pdf, OutputFileName, true);
            }
            finally
            {
                Directory.Delete(work, true);
            }
        }

        /// <summary>Closes without saving: the callers close without saving changes.</summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => Close();

        /// <summary>
        /// SaveChanges is ignored here, so even wdSaveChanges discards the edits, while Word would
        /// save the document before closing it.
        /// </summary>
        public void Close(WdSaveOptions SaveChanges, ref object OriginalFormat, ref object RouteDocument) => Close();

        internal void Close()
        {
            _package.Dispose();
            _owner.Remove(this);
        }
    }
}
