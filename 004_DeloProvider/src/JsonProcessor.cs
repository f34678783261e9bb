using System.Linq;
using Newtonsoft.Json.Linq;

namespace DeloProvider
{
    public static class JsonProcessor
    {
        /// <summary>
        /// Первое простое значение в документе JSON (в порядке следования), например "1" из
        /// {"data":{"x":{"items":[{"value":"1"}]}}}; null, если значений нет.
        /// </summary>
        public static object FindFirstValue(string json)
        {
            JToken token = JToken.Parse(json);
            JValue value = token as JValue ?? ((JContainer)token).Descendants().OfType<JValue>().FirstOrDefault();
            return value?.Value;
        }
    }
}
