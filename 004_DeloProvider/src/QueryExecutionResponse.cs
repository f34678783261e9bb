using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeloProvider
{
    /// <summary>
    /// Ответ веб-API СЭД на запрос GraphQL.
    /// </summary>
    public sealed class QueryExecutionResponse
    {
        /// <summary>
        /// raw is the reply body; Obj is its parsed JSON, read dynamically (Obj.data.X). A body that
        /// is not JSON (the message of a 500 reply) is kept in Obj as the text itself.
        /// </summary>
        internal QueryExecutionResponse(HttpStatusCode statusCode, string raw)
        {
            StatusCode = statusCode;
            try
            {
                Obj = JToken.Parse(raw);
            }
            catch (JsonReaderException)
            {
                Obj = raw;
            }
        }

        public HttpStatusCode StatusCode { get; }

        public dynamic Obj { get; }
    }
}
