// Stands in for the EDMS client library's COM type EApi.Criterion (a search criterion of kind "Table" or "Vocabulary" set on a ResultSet); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class Criterion : BaseObject
    {
        public Criterion(string kind) => Kind = kind;

        public string Kind { get; }
        public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
        public string Vocabulary { get; set; }
        public string Base { get; set; }
        public string Select { get; set; }
        public string Deleted { get; set; }
        public string ItemType { get; set; }
        public string SearchMode { get; set; }
        public Dictionary<string, string> SearchValue { get; } = new Dictionary<string, string>();

        public void SetParameters(string name, object value) => Parameters[name] = value;
    }
}
