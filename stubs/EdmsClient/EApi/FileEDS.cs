// Stands in for the EDMS client library's COM type EApi.FileEDS (an electronic signature of a card's file); a plain class created with new, there is no COM here.
using System;

namespace EApi
{
    public class FileEDS : BaseObject
    {
        public int Isn { get; set; }
        public string Certificate_Owner { get; set; }
        public SignKind SignKind { get; set; }
        public System.DateTime? SignDate { get; set; }

        public void SaveToFile(string path) => throw new NotImplementedException();
    }
}
