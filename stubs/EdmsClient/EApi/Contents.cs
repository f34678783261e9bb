// Stands in for the EDMS client library's COM type EApi.Contents (a file's content, unloaded to a folder); a plain class created with new, there is no COM here.
using System;

namespace EApi
{
    public class Contents : BaseObject
    {
        public void Prepare(string strPath, string token = "") => throw new NotImplementedException();

        public void UnPrepare() { }
    }
}
