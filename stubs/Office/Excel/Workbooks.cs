// Stand-in for Excel's Workbooks collection (COM automation, Microsoft.Office.Interop.Excel): the open workbooks of an Application.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks
    {
        private readonly Application _app;
        private readonly List<Workbook> _open = new List<Workbook>();

        internal Workbooks(Application app)
        {
            _app = app;
        }

        /// <summary>A new blank workbook with Application.SheetsInNewWorkbook sheets (the callers pass Type.Missing as the template).</summary>
        public Workbook Add(object Template)
        {
            var workbook = new Workbook(this, _app.SheetsInNewWorkbook);
            _open.Add(workbook);
            return workbook;
        }

        /// <summary>Closes every open workbook without saving.</summary>
        public void Close()
        {
            foreach (var workbook in _open.ToArray())
                workbook.Close();
        }

        internal void Remove(Workbook workbook) => _open.Remove(workbook);
    }
}
