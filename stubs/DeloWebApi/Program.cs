// Stands in for the EDMS web API (CoreHost): https on the address given as the first argument
// (host:port), answering login/logout, the GraphQL query, the download by handle and the multipart
// upload that DeloProvider's CoreHost, GrafProvider and Queriesd send, from the 'delo' database.
// Usage: DeloWebApi.exe 127.0.0.1:<port> [connection string of the 'delo' database]
// The certificate for the port lies in Mono's place: ~/.config/.mono/httplistener/<port>.cer/.pvk.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeloWebApi
{
    internal static class Program
    {
        private const string SessionCookie = "CoreHostSession";
        private static readonly ConcurrentDictionary<string, int> Sessions = new ConcurrentDictionary<string, int>();
        private static string _connStr;

        private static void Main(string[] args)
        {
            _connStr = args.Length > 1 ? args[1] : "Server=127.0.0.1;Database=delo;User ID=delo;Password=delo";
            var listener = new HttpListener();
            listener.Prefixes.Add("https://" + args[0] + "/CoreHost/");
            listener.Start();
            Console.WriteLine("Listening on https://" + args[0] + "/CoreHost/");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                Task.Run(() => Handle(ctx));
            }
        }

        private static void Handle(HttpListenerContext ctx)
        {
            HttpListenerResponse resp = ctx.Response;
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    ctx.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                Cookie cookie = ctx.Request.Cookies[SessionCookie];
                int user = 0;
                bool signedIn = cookie != null && Sessions.TryGetValue(cookie.Value, out user);

                if (path.EndsWith("/identity/api/login"))
                {
                    JObject req = JObject.Parse(Encoding.UTF8.GetString(body));
                    int? isn = new Db(_connStr).CheckUser((string)req["user"], (string)req["password"]);
                    if (isn == null)
                    {
                        Send(resp, 401, "Неверное имя пользователя или пароль.");
                        return;
                    }
                    string id = Guid.NewGuid().ToString("N");
                    Sessions[id] = isn.Value;
                    resp.SetCookie(new Cookie(SessionCookie, id, "/"));
                    Send(resp, 200, JsonConvert.SerializeObject(new { Code = "0", Message = "OK", NeedRedirect = false, Url = (string)null }));
                }
                else if (path.EndsWith("/identity/api/logout"))
                {
                    if (!signedIn)
                    {
                        Send(resp, 401, "");
                        return;
                    }
                    Sessions.TryRemove(cookie.Value, out user);
                    Send(resp, 200, "");
                }
                else if (!signedIn)
                    Send(resp, 403, JsonConvert.SerializeObject(new { Code = "403", Message = "Сессия не открыта." }));
                else if (path.EndsWith("/gql/query/download"))
                {
                    byte[] data = new Db(_connStr).GetContents(ctx.Request.QueryString["handle"]);
                    if (data == null)
                        Send(resp, 404, "");
                    else
                    {
                        resp.ContentType = "application/octet-stream";
                        resp.OutputStream.Write(data, 0, data.Length);
                        resp.Close();
                    }
                }
                else if (path.EndsWith("/gql/query"))
                {
                    var files = new Dictionary<string, byte[]>();
                    string json = ctx.Request.ContentType != null && ctx.Request.ContentType.StartsWith("multipart/")
                        ? ReadMultipart(ctx.Request.ContentType, body, files)
                        : Encoding.UTF8.GetString(body);
                    // Only the query member is read; the variables and operationName members that
                    // a GraphQL request body may carry are ignored.
                    string query = (string)JObject.Parse(json)["query"];
                    JObject data;
                    try
                    {
                        data = new GraphQuery(new Db(_connStr), user, files).Execute(query);
                    }
                    catch (Exception ex)
                    {
                        // A failure is answered with HTTP 500 and a Code and Message body with no
                        // data, instead of the errors list that a GraphQL response holds beside
                        // data.
                        Send(resp, 500, JsonConvert.SerializeObject(new { Code = "500", Message = ex.Message }));
                        return;
                    }
                    Send(resp, 200, new JObject(new JProperty("data", data)).ToString(Formatting.None));
                }
                else
                    Send(resp, 404, "");
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try { Send(resp, 500, JsonConvert.SerializeObject(new { Code = "500", Message = ex.Message })); } catch { }
            }
        }

        private static void Send(HttpListenerResponse resp, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            resp.StatusCode = status;
            resp.ContentType = "application/json; charset=utf-8";
            resp.OutputStream.Write(bytes, 0, bytes.Length);
            resp.Close();
        }

        // multipart/form-data: the part named GraphQL is the query, the other parts are files by name.
        private static string ReadMultipart(string contentType, byte[] body, Dictionary<string, byte[]> files)
        {
            string boundary = "--" + Regex.Match(contentType, "boundary=\"?([^\";]+)").Groups[1].Value;
            Encoding latin = Encoding.GetEncoding(28591);
            string text = latin.GetString(body);
            string query = null;
            foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headEnd < 0)
                    continue;
                string name = Regex.Match(part.Substring(0, headEnd), "name=\"?([^\";\r\n]+)").Groups[1].Value;
                string content = part.Substring(headEnd + 4);
                if (content.EndsWith("\r\n"))
                    content = content.Substring(0, content.Length - 2);
                byte[] bytes = latin.GetBytes(content);
                if (name == "GraphQL")
                    query = Encoding.UTF8.GetString(bytes);
                else
                    files[name] = bytes;
            }
            return query;
        }
    }
}
