// Stands in for ADODB.Recordset (the rows an SQL query through the EDMS session returns); a plain class created with new, there is no COM here.
namespace ADODB
{
    public class Recordset
    {
        public void Close() { }
    }
}
