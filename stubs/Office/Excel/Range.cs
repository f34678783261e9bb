// Stand-in for Excel's Range (COM automation, Microsoft.Office.Interop.Excel): Worksheet.Cells, whose values are set by row and column (from 1).
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public class Range
    {
        internal readonly SortedDictionary<(int Row, int Column), object> Values = new SortedDictionary<(int Row, int Column), object>();

        public object this[object row, object col]
        {
            set { Values[(Convert.ToInt32(row), Convert.ToInt32(col))] = value; }
        }
    }
}
