// Stands in for the EDMS client library's COM type EApi.Contents (a file's content, unloaded to a folder); a plain class created with new, there is no COM here.
// Prepare writes the content stored in REF_FILE into the given folder under the file's name; UnPrepare removes it.
using System.IO;

namespace EApi
{
    public class Contents : BaseObject
    {
        private readonly Head _head;
        private readonly int _fileIsn;
        private readonly string _name;
        private string _prepared;

        public Contents(Head head, int fileIsn, string name)
        {
            _head = head;
            _fileIsn = fileIsn;
            _name = name;
        }

        public void Prepare(string strPath, string token = "")
        {
            Directory.CreateDirectory(strPath);
            _prepared = Path.Combine(strPath, _name);
            File.WriteAllBytes(_prepared, (byte[])_head.Query("SELECT CONTENTS FROM REF_FILE WHERE ISN_REF_FILE = @p0", _fileIsn).Rows[0][0]);
        }

        public void UnPrepare()
        {
            if (_prepared != null)
                File.Delete(_prepared);
            _prepared = null;
        }
    }
}
