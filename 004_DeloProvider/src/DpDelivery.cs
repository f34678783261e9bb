/*
 * Holds one read-only delivery entry, an integer Isn and a Name, built from an EApi.Delivery or
 * from two untyped values.
 */
using System;

namespace DeloProvider
{
    public sealed class DpDelivery : IClassifList
    {
        internal DpDelivery() { }

        internal DpDelivery(EApi.Delivery source)
        {
            Isn = Convert.ToInt32(source.Isn);
            Name = Convert.ToString(source.Name);
        }

        internal DpDelivery(object isn, object name)
        {
            // The dynamic cast makes Convert choose its overload from the value's runtime type.
            Isn = Convert.ToInt32((dynamic)isn);
            Name = Convert.ToString((dynamic)name);
        }

        public int Isn { get; }
        public string Name { get; }
    }
}
