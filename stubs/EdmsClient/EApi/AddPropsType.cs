// Stands in for the EDMS client library's COM type EApi.AddPropsType (the value type of an additional property); a plain class created with new, there is no COM here.
namespace EApi
{
    public enum AddPropsType
    {
        Bool,
        Date,
        Dec,
        Int,
        Text,
    }
}
