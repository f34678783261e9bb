// Stands in for the EDMS client library's COM type EApi.Security (a security level); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Security : BaseObject
    {
        public int Isn { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
    }
}
