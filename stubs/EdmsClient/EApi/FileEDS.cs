// Stands in for the EDMS client library's COM type EApi.FileEDS (an electronic signature of a card's file); a plain class created with new, there is no COM here.
// SaveToFile writes the signature stored in REF_FILE_EDS (the binary body, else the text body).
using System;
using System.Data;
using System.IO;
using System.Text;

namespace EApi
{
    public class FileEDS : BaseObject
    {
        private readonly Head _head;

        public FileEDS(Head head) => _head = head;

        public int Isn { get; set; }
        public string Certificate_Owner { get; set; }
        public SignKind SignKind { get; set; }
        public DateTime? SignDate { get; set; }

        public void SaveToFile(string path)
        {
            DataRow r = _head.Query("SELECT EDS_BODY_BLOB, EDS_BODY FROM REF_FILE_EDS WHERE ISN_REF_FILE_EDS = @p0", Isn).Rows[0];
            File.WriteAllBytes(path, r[0] as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(r[1])));
        }
    }
}
