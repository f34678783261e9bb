// Stands in for the EDMS client library's COM type EApi.Link (a link type); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Link : BaseObject
    {
        public int Isn { get; set; }
        public string Name { get; set; }
        public Link BackLink { get; set; }
    }
}
