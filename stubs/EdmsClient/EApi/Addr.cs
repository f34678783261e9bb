// Stands in for the EDMS client library's COM type EApi.Addr (an addressee of a card); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Addr : BaseObject
    {
        public int Isn { get; set; }
        public System.DateTime? SendDate { get; set; }
        public string KindAddr { get; set; }
    }
}
