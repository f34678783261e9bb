/*
 * Holds one region classifier record built from loosely typed values. The constructor converts
 * each value with EdTypeConverter.TryConvertTo, and all properties are read-only afterwards.
 */
using EdExtensions;

namespace DeloProvider
{
    public sealed class DpRegion
    {
        public DpRegion(dynamic isn, dynamic due, dynamic classifName, dynamic okato)
        {
            ISN = EdTypeConverter.TryConvertTo<int>(isn);
            DUE = EdTypeConverter.TryConvertTo<string>(due);
            ClassifName = EdTypeConverter.TryConvertTo<string>(classifName);
            OKATO = EdTypeConverter.TryConvertTo<string>(okato);
        }

        public int ISN { get; }

        public string DUE { get; }

        public string ClassifName { get; }

        public string OKATO { get; }
    }
}
