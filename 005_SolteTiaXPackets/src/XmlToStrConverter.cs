/*
 * Turns objects and XDocuments into serialized text, files or Base64, all as UTF-8.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace SolteTia.XPackets
{
    public static class XmlToStrConverter
    {
        public static string ConvertXmlToString<T>(T obj)
        {
            string result = null;

            // Uses the runtime type. The UTF-8 reporting writer makes the declaration say utf-8
            // instead of the utf-16 a plain StringWriter would give.
            XmlSerializer xmlSer = new XmlSerializer(obj.GetType());

            using (Utf8StringWriter sw = new Utf8StringWriter())
            {
                xmlSer.Serialize(sw, obj);
                result = sw.ToString();
            }

            return result;
        }

        public static void ConvertXmlDocToFile<T>(T sourceXmlInstance, string filePath)
        {
            // Uses the compile-time type T and writes indented UTF-8 without a byte order mark,
            // overwriting any existing file.
            XmlSerializer xml = new XmlSerializer(typeof(T));
            using (var sw = new XmlTextWriter(filePath, new UTF8Encoding(false)))
            {
                sw.Formatting = Formatting.Indented;
                xml.Serialize(sw, sourceXmlInstance);
            }
        }

        public static string XDocToBase64(string path, XDocument xdoc)
        {
            using (var writer = new XmlTextWriter(path, new UTF8Encoding(false)))
            {
                xdoc.Save(writer);
            }

            // The document is first saved to path, then read back and encoded. The Base64 thus
            // holds the file's text, and the file stays on disk.
            string xmlStr = File.ReadAllText(path);
            byte[] bytes = Encoding.UTF8.GetBytes(xmlStr);
            return Convert.ToBase64String(bytes);
        }
    }
}
