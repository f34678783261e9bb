/*
 * Talks to a CoreHost server over HTTPS. Init builds every endpoint URL from an IP address with an
 * optional port, and the login, logout, GraphQL query, download and upload methods then post or
 * fetch through one lazily created HttpClient. Init must run first, since until then the URL
 * fields are null. All requests share that one client, so anything its handler keeps between
 * requests, such as the cookies the default handler stores, carries over to later calls. Each
 * method turns the HTTP status into either a return value or an exception.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DeloProvider
{
    internal static class CoreHost
    {
        /// <summary>
        /// These are set together by Init and read by every request method, so a later Init call
        /// redirects all following requests.
        /// </summary>
        private static string _baseUrl;
        private static string _loginUrl;
        private static string _logoutUrl;
        private static string _queryUrl;

        internal static string SrvAuthLoginUrl { get; private set; }
        internal static string SrvGraphiQLUrl { get; private set; }

        private static HttpClient _customClient;
        /// <summary>
        /// The client is created on first use and then reused. GetFileAsync and UploadFileAsync
        /// call it directly rather than through SendRequestAsync.
        /// </summary>
        private static HttpClient CustomClient
        {
            get
            {
                if (_customClient == null)
                {
                    _customClient = new HttpClient();
                }
                return _customClient;
            }
        }

        public static void Init(string fullIpAdr)
        {
            string ipAdr = null;
            string[] colonSep;
            // Only the part before the first colon is checked as an IP address. The port, if any,
            // stays in fullIpAdr and so ends up in every URL. A host name fails TryParse and leads
            // to the ArgumentException below.
            if (fullIpAdr.Contains(":"))
            {
                colonSep = fullIpAdr.Split(':');
                ipAdr = colonSep[0];
            }
            else
                ipAdr = fullIpAdr;


            IPAddress ip;
            if (IPAddress.TryParse(ipAdr, out ip))
            {
                // Each fixed path ends with a slash, and GetFileAsync relies on that when it
                // appends "download?handle=" to _queryUrl.
                _baseUrl = "https://" + fullIpAdr;
                _loginUrl = _baseUrl + "/CoreHost/identity/api/login/";
                _logoutUrl = _baseUrl + "/CoreHost/identity/api/logout/";
                _queryUrl = _baseUrl + "/CoreHost/gql/query/";
                SrvAuthLoginUrl = _baseUrl + "/";
                SrvGraphiQLUrl = _baseUrl + "/CoreHost/graphiql/";

            }
            else
                throw new ArgumentException(fullIpAdr + " не является правильным IP адресом.");
        }

        private static async Task<HttpResponseMessage> SendRequestAsync(HttpRequestMessage request)
        {
            return await CustomClient.SendAsync(request);
        }

        /// <summary>
        /// Posts the LoginRequest as indented JSON. On status 200 the method just completes; it
        /// returns nothing, so callers learn of failure only through an exception.
        /// </summary>
        internal static async Task LoginAsync(string user, string pass, string appId)
        {
            //Формируем запрос
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _loginUrl);

            LoginRequest loginData = new LoginRequest(user, pass, appId);

            string loginDataJs = JsonConvert.SerializeObject(loginData, Formatting.Indented);

            request.Content = new StringContent(loginDataJs, Encoding.UTF8, "application/json");
            //Запрос к серверу
            HttpResponseMessage response = await SendRequestAsync(request);
            //Обработка ответа сервера
            string content = await response.Content.ReadAsStringAsync();
            // A 503 throws with the reason phrase, and any other non-200 status throws with the
            // raw response body.
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    LoginResponse loginResponse = JsonConvert.DeserializeObject<LoginResponse>(content);
                    break;
                case HttpStatusCode.ServiceUnavailable:
                    throw new Exception(response.ReasonPhrase);
                default:
                    throw new Exception(content);
            }
        }

        internal static async Task LogoutAsync()
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _logoutUrl);
            //Запрос к серверу
            HttpResponseMessage response = await SendRequestAsync(request);
            //Обработка ответа сервера
            string content = await response.Content.ReadAsStringAsync();
            // A 401 throws with just the status name, and other failures throw with the status and
            // the body, for example "NotFound: <body>".
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    return;
                case HttpStatusCode.Unauthorized:
                    throw new Exception(response.StatusCode.ToString());
                default:
                    throw new Exception(String.Format("{0}: {1}", response.StatusCode, content));
            }
        }

        public static async Task<QueryExecutionResponse> ExecuteAsync(QueryContainer qc)
        {
            //Сериализация запроса
            string queryJs = JsonConvert.SerializeObject(qc, Formatting.None);
            //Формируем запрос
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _queryUrl);

            request.Content = new StringContent(queryJs, Encoding.UTF8, "application/json");
            //Запрос к серверу
            HttpResponseMessage response = await SendRequestAsync(request);
            //Обработка ответа сервера
            string rawContent = await response.Content.ReadAsStringAsync();
            // Only 200 and 500 return. A 500 comes back as a QueryExecutionResponse carrying the
            // server's Message instead of the raw body, so callers must check its status code.
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    return new QueryExecutionResponse(response.StatusCode, rawContent);
                // A 403 body is read as BaseResponse and surfaces as UnauthorizedAccessException
                // with the server's message.
                case HttpStatusCode.Forbidden:
                    BaseResponse forbiddenResponse = JsonConvert.DeserializeObject<BaseResponse>(rawContent);
                    throw new UnauthorizedAccessException(forbiddenResponse.Message);
                case HttpStatusCode.InternalServerError:
                    BaseResponse serverErrorResponse = JsonConvert.DeserializeObject<BaseResponse>(rawContent);
                    return new QueryExecutionResponse(response.StatusCode, serverErrorResponse.Message);
                default:
                    // Any other status throws with only the status name, and the body is dropped.
                    throw new Exception(String.Format("{0}", response.StatusCode));
            }

        }

        /// <summary>
        /// Downloads a blob into a new GUID-named folder under targetFolder, so repeated downloads
        /// of the same file name don't overwrite each other, and returns the saved file's full
        /// path. fileName may be any value; it is converted to a string and passed through
        /// GetSafeFileName.
        /// </summary>
        internal static async Task<string> GetFileAsync(string targetFolder, object blobHandle, dynamic fileName)
        {
            string globalPath = Path.Combine(targetFolder, Guid.NewGuid().ToString());
            Directory.CreateDirectory(globalPath);

            string strFileName = Convert.ToString(fileName);
            string safeFileName = strFileName.GetSafeFileName();
            string filepathToSave = Path.Combine(globalPath, safeFileName);
            // Because _queryUrl ends in "/gql/query/", this gives ".../gql/query/download?handle="
            // followed by the handle's string form.
            string fullStr = String.Format("{0}download?handle={1}", _queryUrl, blobHandle);
            HttpResponseMessage response = await CustomClient.GetAsync(fullStr, HttpCompletionOption.ResponseHeadersRead);
            string rawContent = await response.Content.ReadAsStringAsync();
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    {
                        // The body is copied to the file in 16384-byte chunks. FileMode.Create
                        // replaces an existing file, and FileShare.None blocks other access while
                        // the file is written.
                        Int32 DEFAULT_COPY_BUFFER_SIZE = 16384;
                        byte[] buffer = new byte[DEFAULT_COPY_BUFFER_SIZE];
                        if (response.Content != null)
                        {
                            StreamContent customStreamContent = new StreamContent(await response.Content.ReadAsStreamAsync(), DEFAULT_COPY_BUFFER_SIZE);
                            Stream responseStream = await customStreamContent.ReadAsStreamAsync();
                            using (FileStream targetFS = new FileStream(filepathToSave, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                Int32 readedBytes;
                                while ((readedBytes = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                                    targetFS.Write(buffer, 0, readedBytes);
                            }
                        }
                        else
                            throw new Exception("Ответ на скачивание положительный, но содержимого нет.");
                        break;
                    }
                default:
                    throw new Exception(String.Format("{0}", response.StatusCode));
            }
            return filepathToSave;
        }


        /// <summary>
        /// Attaches a local file to the document with isn rcIsn by sending a GraphQL mutation and
        /// the file bytes in one multipart POST. The description defaults to the file name.
        /// </summary>
        internal static async Task UploadFileAsync(Int32 rcIsn, string pathToFile, string description = null)
        {
            // The same id names the multipart file part and appears as contents in the mutation,
            // which is how the mutation refers to the uploaded part.
            string fileId = "uniqueId1";
            string fileName = Path.GetFileName(pathToFile);
            string newDescription = String.IsNullOrEmpty(description) ? fileName : description;
            // The description is escaped twice because it sits inside a GraphQL string inside a
            // JSON string. For a"b the first call gives "a\"b" and the second gives "\"a\\\"b\"".
            // Stripping the outer quotes leaves \"a\\\"b\", which the JSON decodes back to the
            // GraphQL literal "a\"b".
            string escapedDescription = JsonConvert.ToString(JsonConvert.ToString(newDescription));
            escapedDescription = escapedDescription.Substring(1, escapedDescription.Length - 2);

            // The body is the JSON object {"query": "..."}, with the mutation's own quotes written
            // as \" inside it. The result asks for success, message, messageCode and
            // systemMessage.
            String query = "{\"query\":\"mutation{updateDocRc(input:{clientMutationId:\\\"id1\\\",data:{isnDoc:" + rcIsn
                + ",refFiles:[{createRefFile:{contents:\\\"" + fileId + "\\\",description:" + escapedDescription + ",refFileType:1}}]}}){success,message,messageCode,systemMessage}}\"}";

            using (FileStream fs = File.OpenRead(pathToFile))
            using (StreamContent sc = new StreamContent(fs))
            {
                MultipartFormDataContent mp = new MultipartFormDataContent();
                // The query travels in a part named "GraphQL", separate from the file part.
                mp.Add(new StringContent(query), "GraphQL");
                mp.Add(sc, fileId, fileId);

                HttpResponseMessage response = await CustomClient.PostAsync(_queryUrl, mp);
                // Any non-2xx status throws HttpRequestException here, before the body is read.
                response.EnsureSuccessStatusCode();
                string rawContent = await response.Content.ReadAsStringAsync();
                var qer = new QueryExecutionResponse(response.StatusCode, rawContent);
            }
        }
    }
}
