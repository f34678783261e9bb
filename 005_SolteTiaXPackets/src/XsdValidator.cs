/*
 * Validates an XML file against an XSD file and returns true, or false with the first error
 * message in error.
 */
using System;
using EdExtensions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace SolteTia.XPackets
{
    #region Средство проверки по XSD-схеме

    public static class XsdValidator
    {
        public static bool IsXmlValidated(string pathToXml, string pathToXsd, out string error)
        {
            error = string.Empty;

            XmlSchemaSet schemas = new XmlSchemaSet();
            // No target namespace given: the schema's own targetNamespace is used.
            schemas.Add(null, pathToXsd);

            // The schema and the XML are loaded outside the try, so a missing file or malformed
            // XML throws to the caller instead of returning false.
            using (XmlReader reader = XmlReader.Create(pathToXml))
            {
                XDocument xdoc = XDocument.Load(reader);
                try
                {
                    // The handler throws on the first Error, which ends validation here; warnings
                    // are ignored and do not affect the result.
                    xdoc.Validate(schemas, ValidationEventHandler);
                    return true;
                }
                catch (Exception ex)
                {
                    error = ex.GetRootMessage();
                    return false;
                }
            }
        }

        private static void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error)
                throw new Exception("Ошибка валидации: " + e.Message);
        }
    }

    #endregion
}
