// Stands in for the EDMS client library's COM type EApi.Citizen (a citizen); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class Citizen : BaseObject
    {
        public string Name { get; set; }
        public string EMAIL { get; set; }
        public string SNILS { get; set; }
        public Regions Region { get; set; }
        public string PostIndex { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public int StatusCnt { get; set; }
        public List<Status> Status { get; } = new List<Status>();
    }
}
