// Stands in for a row of the EDMS client library's COM type EApi.ResultSet as its enumeration gives it (ISN, DCode, NAME, ISNODE); a plain class, there is no COM here.
namespace EApi
{
    public class ResultRow
    {
        public ResultRow(dynamic item)
        {
            ISN = item.Isn;
            DCode = item.DCode;
            NAME = item.Name;
            ISNODE = item.IsNode;
        }

        public int ISN { get; }
        public string DCode { get; }
        public string NAME { get; }
        public bool ISNODE { get; }
    }
}
