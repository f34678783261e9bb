using System.IO;
using System.Text;

namespace SolteTia.XPackets
{
    /// <summary>
    /// Makes the serializer's XML declaration read encoding "utf-8" instead of the UTF-16 a plain
    /// StringWriter reports.
    /// </summary>
    internal class Utf8StringWriter : StringWriter
    {
        /// <summary>
        /// Попытка исправить: "XmlSerializer serializes xml with BOM at the beginning"
        /// </summary>
        public override Encoding Encoding { get { return Encoding.UTF8; } }
    }
}
