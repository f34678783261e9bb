// Stands in for ADODB.Record (a single row an SQL query through the EDMS session returns); a plain class created with new, there is no COM here.
namespace ADODB
{
    public class Record : Recordset
    {
    }
}
