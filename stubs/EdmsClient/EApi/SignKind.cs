// Stands in for the EDMS client library's COM type EApi.SignKind (a kind of electronic signature); a plain class created with new, there is no COM here.
namespace EApi
{
    public class SignKind : BaseObject
    {
        public int Isn { get; set; }
        public string Name { get; set; }
        public string SignText { get; set; }
    }
}
