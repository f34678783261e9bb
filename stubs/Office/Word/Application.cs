// Stand-in for Word's Application (COM automation, Microsoft.Office.Interop.Word), with only the members 009's
// EdsTableReport and RkkReportGenerator call. It runs no macros: a macro's code lives only in its template.
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public Application()
        {
            Documents = new Documents(Selection);
        }

        public bool Visible { get; set; }

        public Documents Documents { get; }

        public Selection Selection { get; } = new Selection();

        /// <summary>Refuses every macro, naming the call (macro and arguments) in the error, as Word does for a macro it cannot find.</summary>
        public object Run(string MacroName, params object[] args)
        {
            string given = string.Join("; ", args.Where(a => a != System.Reflection.Missing.Value));
            throw new COMException($"Макрос \"{MacroName}\" недоступен: его код есть только в шаблоне Word, которого здесь нет (аргументы: {given}).");
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => Documents.Close();

        public void Quit(WdSaveOptions SaveChanges, ref object OriginalFormat, ref object RouteDocument) => Documents.Close();
    }
}
