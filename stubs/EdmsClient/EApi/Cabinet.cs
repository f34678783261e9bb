// Stands in for the EDMS client library's COM type EApi.Cabinet (a cabinet of a card index); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Cabinet : BaseObject
    {
        public int Isn { get; set; }
    }
}
