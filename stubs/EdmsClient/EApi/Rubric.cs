// Stands in for the EDMS client library's COM type EApi.Rubric (a rubric); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Rubric : BaseObject
    {
        public int Isn { get; set; }
        public string Index { get; set; }
        public string Name { get; set; }
        public bool IsNode { get; set; }
        public Rubric Parent { get; set; }
    }
}
