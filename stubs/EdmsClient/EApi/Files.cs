// Stands in for the EDMS client library's COM type EApi.Files (a file attached to a card); a plain class created with new, there is no COM here.
using System;
using System.Collections.Generic;

namespace EApi
{
    public class Files : BaseObject
    {
        public int Isn { get; set; }
        public string Name { get; set; }
        public string Descript { get; set; }
        public DateTime Date_CR { get; set; }
        public string Ext { get; set; }
        public long Size { get; set; }
        /// <summary>DBNull when the user has no access to the content.</summary>
        public dynamic Contents { get; set; }
        public int EDScnt => EDS.Count;
        public List<FileEDS> EDS { get; } = new List<FileEDS>();
    }
}
