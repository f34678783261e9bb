/*
 * Holds query text for CoreHost.ExecuteAsync; the query value is fixed once in the constructor.
 */
using System.Collections.Generic;

namespace DeloProvider
{
    public sealed class QueryContainer
    {
        public QueryContainer(string query)
        {
            this.query = query;
        }

        public string query { get; }
        public List<string> variables { get; }
    }
}
