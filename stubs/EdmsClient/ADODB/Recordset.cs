// Stands in for ADODB.Recordset (the rows an SQL query through the EDMS session returns); a plain class created with new, there is no COM here.
using System.Data;

namespace ADODB
{
    public class Recordset
    {
        private readonly DataTable _rows;

        public Recordset() : this(new DataTable()) { }

        public Recordset(DataTable rows) => _rows = rows;

        /// <summary>Copies the rows into table, as OleDbDataAdapter.Fill(DataTable, object) does with an ADO recordset.</summary>
        public void Fill(DataTable table) => table.Merge(_rows);

        public void Close() { }
    }
}
