// Stands in for the state archive's integration web service: an HttpListener on the address given as
// the argument (for example http://127.0.0.1:8731/). It reads the MTOM request as Mono sends it (the
// MIME headers with the boundary inside the HTTP body) or as a standard multipart/related or plain
// SOAP message, hands the body to Archive, and answers a standard multipart/related MTOM reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace IntegrationService
{
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Xop = "http://www.w3.org/2004/08/xop/include";

        public static void Main(string[] args)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);
            var archive = new Archive();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    byte[] request;
                    using (var ms = new MemoryStream())
                    {
                        context.Request.InputStream.CopyTo(ms);
                        request = ms.ToArray();
                    }
                    XElement body = ReadBody(context.Request.ContentType ?? "", request);
                    string reply;
                    lock (archive)
                        reply = archive.Answer(body);
                    WriteMtom(context.Response, "<soap:Envelope xmlns:soap=\"" + Soap + "\"><soap:Body>" + reply + "</soap:Body></soap:Envelope>");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = 500;
                    var fault = new XElement(Soap + "Fault", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement("faultcode", "soap:Client"), new XElement("faultstring", ex.Message));
                    WriteMtom(context.Response, "<soap:Envelope xmlns:soap=\"" + Soap + "\"><soap:Body>" + fault.ToString(SaveOptions.DisableFormatting) + "</soap:Body></soap:Envelope>");
                }
                context.Response.Close();
            }
        }

        /// <summary>The first element of the SOAP body, with xop:Include replaced by the base64 of its part.</summary>
        private static XElement ReadBody(string contentType, byte[] request)
        {
            var parts = new Dictionary<string, byte[]>();
            byte[] root = request;
            if (contentType.StartsWith("multipart/related", StringComparison.OrdinalIgnoreCase))
            {
                string boundary = Boundary(contentType) ?? Boundary(Encoding.ASCII.GetString(request, 0, Math.Min(request.Length, 2000)));
                root = null;
                foreach (byte[] part in Split(request, Encoding.ASCII.GetBytes("--" + boundary)))
                {
                    int headerEnd = IndexOf(part, Encoding.ASCII.GetBytes("\r\n\r\n"), 0);
                    if (headerEnd < 0)
                        continue;
                    string headers = Encoding.ASCII.GetString(part, 0, headerEnd);
                    // A part's content runs to the CRLF before the next boundary.
                    byte[] content = part.Skip(headerEnd + 4).Take(part.Length - headerEnd - 6).ToArray();
                    Match id = Regex.Match(headers, @"Content-ID:\s*<([^>]*)>", RegexOptions.IgnoreCase);
                    if (root == null && headers.IndexOf("application/xop+xml", StringComparison.OrdinalIgnoreCase) >= 0)
                        root = content;
                    else if (id.Success)
                        parts[id.Groups[1].Value] = content;
                }
            }
            XDocument envelope = XDocument.Parse(Encoding.UTF8.GetString(root).Trim('\uFEFF', '\r', '\n', ' ', '\0'));
            foreach (XElement include in envelope.Descendants(Xop + "Include").ToList())
            {
                string cid = Uri.UnescapeDataString(((string)include.Attribute("href")).Substring(4));
                include.Parent.Value = Convert.ToBase64String(parts[cid]);
            }
            return envelope.Root.Element(envelope.Root.Name.Namespace + "Body").Elements().First();
        }

        private static string Boundary(string text)
        {
            Match m = Regex.Match(text, "boundary=\"?([^\";\r\n]+)\"?", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        private static IEnumerable<byte[]> Split(byte[] data, byte[] boundary)
        {
            int start = IndexOf(data, boundary, 0);
            while (start >= 0)
            {
                start += boundary.Length;
                int next = IndexOf(data, boundary, start);
                if (next < 0)
                    yield break;
                yield return data.Skip(start).Take(next - start).ToArray();
                start = next;
            }
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        private static void WriteMtom(HttpListenerResponse response, string envelope)
        {
            string boundary = "uuid:" + Guid.NewGuid() + "+id=1";
            response.ContentType = "multipart/related; type=\"application/xop+xml\"; start=\"<http://tempuri.org/0>\"; boundary=\""
                + boundary + "\"; start-info=\"text/xml\"";
            string body = "--" + boundary + "\r\nContent-ID: <http://tempuri.org/0>\r\nContent-Transfer-Encoding: 8bit\r\n"
                + "Content-Type: application/xop+xml;charset=utf-8;type=\"text/xml\"\r\n\r\n" + envelope + "\r\n--" + boundary + "--\r\n";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
