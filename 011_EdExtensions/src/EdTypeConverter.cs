/*
 * Converts loosely typed values, such as database fields, into a requested type, returning the
 * type's default for DBNull, null or a failed cast. EmpStrToNull chains TryConvertTo with
 * EmptyToNull to produce a trimmed string or null.
 */
using System;

namespace EdExtensions
{
    public static class EdTypeConverter
    {
        public static T TryConvertTo<T>(this object? source)
        {
            if (source == DBNull.Value)
                return default(T);

            if (source == null)
                return default(T);

            if (source is T)
                return (T)source!;


            try
            {
                // A nullable target converts through its underlying type, e.g. "42" to int?
                // becomes 42. Only InvalidCastException falls back to default, and other
                // conversion errors propagate.
                return (T)Convert.ChangeType(source, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            }
            catch (InvalidCastException)
            {
                return default(T);
            }
        }

        public static T? TryConvertToUnsafe<T>(object? source)
        {
            dynamic d = source;

            if (d == null)
                return default(T);

            if (source is T)
                return (T)source!;


            return (T)Convert.ChangeType(d, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }

        public static string? EmpStrToNull(object? source)
        {
            var val = TryConvertTo<string>(source);
            // Whitespace-only text also becomes null, because EmptyToNull trims first.
            return val.EmptyToNull();
        }
    }
}
