// Stands in for the EDMS client library's COM type EApi.Correspondent (a correspondent of a card); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Correspondent : BaseObject
    {
        public int Isn { get; set; }
        public int Kind { get; set; }
        public Organiz Organiz { get; set; }
        public string Sign { get; set; }
        public string Contents { get; set; }
        public string OutNum { get; set; }
        public System.DateTime? OutDate { get; set; }
        public string Consists { get; set; }
        public string Note { get; set; }
    }
}
