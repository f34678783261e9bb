// Stands in for the EDMS client library's COM type EApi.AddProp (an additional property of a card); a plain class created with new, there is no COM here.
namespace EApi
{
    public class AddProp : BaseObject
    {
        public string Owner { get; set; }
        public string UIName { get; set; }
        public string APIName { get; set; }
        public int Type_ { get; set; }
    }
}
