// Stands in for the EDMS client library's COM type EApi.DocGroup (a document group); a plain class created with new, there is no COM here.
namespace EApi
{
    public class DocGroup : BaseObject
    {
        public int Isn { get; set; }
        public string DCode { get; set; }
        public string Name { get; set; }
        public bool IsNode { get; set; }
        public DocGroup Parent { get; set; }
        public int RcKind { get; set; }
    }
}
