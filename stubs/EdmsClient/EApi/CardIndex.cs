// Stands in for the EDMS client library's COM type EApi.CardIndex (a card index (картотека)); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class CardIndex : BaseObject
    {
        public int Isn { get; set; }
        public string DCode { get; set; }
        public string Name { get; set; }
        public List<Cabinet> Cab { get; } = new List<Cabinet>();
    }
}
