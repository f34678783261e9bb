// Stands in for the EDMS client library's COM type EApi.Regions (a region); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Regions : BaseObject
    {
        public int Isn { get; set; }
        public string DCode { get; set; }
        public string Name { get; set; }
        public string OKATO { get; set; }
    }
}
