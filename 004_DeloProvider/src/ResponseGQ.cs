/*
 * Models a response whose data member is untyped and settable.
 */
namespace DeloProvider
{
    public sealed class ResponseGQ
    {
        public object data { get; set; }
    }
}
