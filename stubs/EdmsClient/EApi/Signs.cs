// Stands in for the EDMS client library's COM type EApi.Signs (a signer of an outgoing card); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Signs : BaseObject
    {
        public int Isn { get; set; }
        public Department Who_sign { get; set; }
    }
}
