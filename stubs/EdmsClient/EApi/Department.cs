// Stands in for the EDMS client library's COM type EApi.Department (a department or official); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Department : BaseObject
    {
        public int Isn { get; set; }
        public string DCode { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public bool IsNode { get; set; }
    }
}
