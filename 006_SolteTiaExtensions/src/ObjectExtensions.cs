/*
 * Static helpers that turn a loose object into a DateTime with a fallback, test an object for null
 * or DBNull, and save an XDocument to a file. The methods are independent and share no state.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace SolteTia.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A DateTime is returned as is. Any other value is parsed from its ToString text, so null
        /// or unparsable input such as "abc" yields defaultValue.
        /// </summary>
        public static DateTime GetDateTime(Object source, DateTime defaultValue = default(DateTime))
        {
            DateTime myDateTime;

            if (source == null)
                return defaultValue;

            if (source is DateTime)
                return (DateTime)source;
            if (DateTime.TryParse(source.ToString(), out myDateTime))
                return myDateTime;

            return defaultValue;
        }

        /// <summary>
        /// Проверка значения на отсутствие: null или DBNull- е. 
        /// </summary>
        /// <param name="value">Значение</param>
        public static bool CheckOnNull(this Object value)
        {
            // The result is true only when the value is neither null nor DBNull.
            if (value == null)
                return false;

            if (value is DBNull)
                return false;

            return true;
        }
        
        public static void DropOnDisk(this XDocument xdoc, string filePath)
        {
            // UTF8Encoding(false) writes no byte order mark, and disposing the writer flushes and
            // closes the file.
            using (var sourceBlobXmlWriter = new XmlTextWriter(filePath, new System.Text.UTF8Encoding(false)))
            {
                xdoc.Save(sourceBlobXmlWriter);
            }
        }          
    }
}
