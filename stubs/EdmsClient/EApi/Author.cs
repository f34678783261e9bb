// Stands in for the EDMS client library's COM type EApi.Author (an author of a citizen's letter); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Author : BaseObject
    {
        public Citizen Citizen { get; set; }
    }
}
