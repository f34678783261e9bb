// Stands in for the EDMS client library's COM type EApi.Journal (a card's journal entry); a plain class created with new, there is no COM here.
namespace EApi
{
    public class Journal : BaseObject
    {
        public int Isn { get; set; }
        public int Kind { get; set; }
        public bool EDocument { get; set; }
        public bool OrigFlag { get; set; }
        public bool OwnerFlag { get; set; }
        public string Notes { get; set; }
    }
}
