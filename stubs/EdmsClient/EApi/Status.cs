// Stands in for the EDMS client library's COM type EApi.Status (a citizen's status); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Status : BaseObject
    {
        public int Isn { get; set; }
        public string DCode { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
    }
}
