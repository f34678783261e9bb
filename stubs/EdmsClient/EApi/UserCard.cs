// Stands in for the EDMS client library's COM type EApi.UserCard (a card index granted to the user, with its rights by name); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class UserCard : BaseObject
    {
        public bool Main { get; set; }
        public CardIndex CardIndex { get; set; }
        public Dictionary<string, bool> Rights { get; } = new Dictionary<string, bool>();
        public object this[string rightName] => Rights.TryGetValue(rightName, out var v) && v;
    }
}
