/*
 * Common base holding the date formats, the two XML namespaces and the declaration that the
 * document builders put at the top of each XDocument.
 */
using System.Xml.Linq;

namespace SolteTia.XPackets
{
    public abstract class BaseXmlEntity
    {
        public const string FORMAT_DATE_AND_TIME = "yyyy-MM-dd HH:mm:ss";
        public const string FORMAT_DATE_ONLY = "yyyy-MM-dd";

        internal XNamespace EnvXN { get { return "http://schemas.xmlsoap.org/soap/envelope/"; } }
        internal XNamespace ArcXN { get { return "http://archive-vendor.example/projets/archive"; } }

        internal readonly XDeclaration _xdeclaration = new XDeclaration("1.0", "UTF-8", "no");
    }
}
