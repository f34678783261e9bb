/*
 * Holds one report table row as cell texts in column order, for FillTable.
 */
using System.Collections.Generic;

namespace SolteTia.Reports
{
    public class RowData
    {
        public RowData(List<string> cellsValues)
        {
            CellsValues = cellsValues;
        }

        public List<string> CellsValues { get; set; }
    }

}
