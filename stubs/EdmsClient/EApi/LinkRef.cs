// Stands in for the EDMS client library's COM type EApi.LinkRef (a link of a card to another card); a plain class created with new, there is no COM here.
namespace EApi
{
    public class LinkRef : BaseObject
    {
        public int Isn { get; set; }
        public Rc RcLink { get; set; }
        public string RcKind { get; set; }
        public Link TypeLink { get; set; }
    }
}
