// Stand-in for Excel's Sheets collection (COM automation, Microsoft.Office.Interop.Excel): a workbook's sheets, numbered from 1.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Sheets
    {
        private readonly List<Worksheet> _sheets;

        internal Sheets(List<Worksheet> sheets)
        {
            _sheets = sheets;
        }

        public object this[object index] => _sheets[Convert.ToInt32(index) - 1];
    }
}
