/*
 * Provides string helpers: null-tolerant ordinal case-insensitive comparisons, a shape check for
 * Base64 text, and removal of line breaks, PKCS7 armor lines and blank values. The comparison
 * helpers return false when either argument is null instead of throwing. The Base64 regex is built
 * once in the static constructor and reused by every IsBase64String call.
 */
using System;
using System.Text.RegularExpressions;

using static EdExtensions.EdTypeConverter;

namespace EdExtensions
{
    public static class Exts_String
    {
        static readonly Regex _isBase64Regex;

        static Exts_String() => _isBase64Regex = new Regex("^[a-zA-Z0-9\\+/]*={0,2}$", RegexOptions.None);

        public static bool ContainsIgnoreCase(this string? source, string? value)
        {
            if (source == null || value == null) return false;

            // The comparison ignores culture. An empty value matches any non-null source, since
            // IndexOf returns 0.
            return source.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool EqualsIgnoreCase(this string? source, string? value)
        {
            if (source == null || value == null) return false;

            return source.Equals(value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool StartsWithIgnoreCase(this string? source, string? value)
        {
            if (source == null || value == null) return false;

            return source.StartsWith(value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EndsWithIgnoreCase(this string? source, string? value)
        {
            if (source == null || value == null) return false;

            return source.EndsWith(value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsBase64String(this string? str)
        {
            if (string.IsNullOrEmpty(str)) return false;

            str = str.Trim();

            // After trimming, the length must be a multiple of four, and the characters must come
            // from the Base64 alphabet with at most two trailing '=' characters. For example,
            // "abcd" passes and "abc" fails on length. Only the form is checked.
            return str.Length % 4 == 0 && _isBase64Regex.IsMatch(str!);
        }

        public static string? RemoveReturns(this string? source)
        {
            if (source == null) return null;

            // Both CRLF pairs and lone carriage returns or line feeds are removed, joining all
            // lines into one.
            return source.Replace("\r\n", string.Empty)
                .Replace("\r", string.Empty)
                .Replace("\n", string.Empty);
        }

        public static string RemovePkcs7Headers(this string source)
        {
            return source
                .Replace("----- BEGIN PKCS7 SIGNED -----", string.Empty)
                .Replace("----- END PKCS7 SIGNED -----", string.Empty);
        }

        public static string? EmptyToNull(this string? source)
        {
            var val = source?.Trim();
            // Whitespace-only input yields null, and other input comes back trimmed, e.g. "  ab "
            // gives "ab".
            return string.IsNullOrEmpty(val) ? null : val;
        }
    }
}
