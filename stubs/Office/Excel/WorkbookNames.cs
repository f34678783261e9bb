// Stand-in for Excel's Workbook.Names (COM automation, Microsoft.Office.Interop.Excel): the defined names a workbook writes on SaveAs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    internal class WorkbookNames : Names
    {
        /// <summary>Name to its reference, as given to Add (for example "=RUBRIC!$A$1:$I$5").</summary>
        internal readonly Dictionary<string, string> RefersTo = new Dictionary<string, string>();

        public Name Add(object Name, object RefersTo, object Visible, object MacroType, object ShortcutKey, object Category, object NameLocal, object RefersToLocal, object CategoryLocal, object RefersToR1C1, object RefersToR1C1Local)
        {
            this.RefersTo[(string)Name] = (string)RefersTo;
            return new WorkbookName((string)Name);
        }

        public Name _Default(object Index, object IndexLocal, object RefersTo) =>
            new WorkbookName(Index is string name ? this.RefersTo.Keys.First(k => k == name) : this.RefersTo.Keys.ElementAt(Convert.ToInt32(Index) - 1));

        public IEnumerator GetEnumerator() => RefersTo.Keys.Select(k => new WorkbookName(k)).GetEnumerator();
    }
}
