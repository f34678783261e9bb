// Stands in for the EDMS client library's COM type EApi.Delivery (a delivery method); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Delivery : BaseObject
    {
        public int Isn { get; set; }
        public string Name { get; set; }
    }
}
