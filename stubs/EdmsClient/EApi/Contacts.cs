// Stands in for the EDMS client library's COM type EApi.Contacts (a contact person of an organisation); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Contacts : BaseObject
    {
        public string Surname { get; set; }
        public string Post { get; set; }
        public string Phone { get; set; }
    }
}
