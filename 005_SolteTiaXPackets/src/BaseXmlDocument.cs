/*
 * Adds a Languages element with one Language child per entry; the document builders that derive
 * from this class share it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SolteTia.XPackets
{
    public abstract class BaseXmlDocument : BaseXmlEntity
    {
        internal void FillXElementByLanguages(XElement node, List<string> languages)
        {
            // A null list, an empty list or a null first entry all fall back to one default entry,
            // so Languages is never empty.
            if (languages?.FirstOrDefault() == null)
                languages = new List<string>() { "рус" };

            var langContainer = new XElement("Languages");
            node.Add(langContainer);

            foreach (var l in languages)
                langContainer.Add(new XElement("Language", l));
        }
    }
}
