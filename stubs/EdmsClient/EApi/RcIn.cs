// Stands in for the EDMS client library's COM type EApi.RcIn (an incoming card); a plain class created with new, there is no COM here.
namespace EApi
{
    public class RcIn : Rc
    {
    }
}
