// Stands in for the EDMS client library's COM type EApi.User (the user of the open session); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class User : BaseObject
    {
        public int Isn { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Depart { get; set; }
        public List<UserCard> Card { get; } = new List<UserCard>();
    }
}
