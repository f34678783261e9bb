// Stands in for the EDMS client library's COM type EApi.Organiz (an organisation); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class Organiz : BaseObject
    {
        public int Isn { get; set; }
        public string DCode { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public bool IsNode { get; set; }
        public Organiz Parent { get; set; }
        public string INN { get; set; }
        public string PostIndex { get; set; }
        public string EMAIL { get; set; }
        public string Address { get; set; }
        public Regions Region { get; set; }
        public int New_ContCnt { get; set; }
        public List<Contacts> New_Contact { get; } = new List<Contacts>();
    }
}
