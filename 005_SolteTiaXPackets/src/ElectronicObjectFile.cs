/*
 * Mutable description of one file inside an electronic object. Encoding starts as UTF-8 and is
 * written only while it stays non-empty.
 */
using System;

namespace SolteTia.XPackets
{
    public sealed class ElectronicObjectFile
    {
        public ElectronicObjectFile()
        {
            Encoding = "UTF-8";
        }

        public string FileName { get; set; }
        public long Volume { get; set; }
        public string HashCode { get; set; }
        public DateTime CreateTs { get; set; }
        public string Encoding { get; set; }
    }
}
