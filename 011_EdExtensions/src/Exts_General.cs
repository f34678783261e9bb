/*
 * Provides general helpers: the innermost exception message, an enum value's Description attribute
 * text and an assembly's major.minor version. Enum descriptions are looked up by reflection and
 * kept in a static thread-safe cache shared by all callers.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace EdExtensions
{
    public static class Exts_General
    {
        static readonly ConcurrentDictionary<Enum, string> _descriptionCache;

        static Exts_General()
        {
            _descriptionCache = new ConcurrentDictionary<Enum, string>();
        }

        public static string GetRootMessage(this Exception ex)
        {
            // Recurses down InnerException, so an exception wrapping one that wraps X returns X's
            // message.
            return ex?.InnerException == null ? ex.Message : GetRootMessage(ex.InnerException);
        }

        public static string? GetDescription(this Enum value)
        {
            if (value == null) return null;
            if (_descriptionCache.ContainsKey(value)) return _descriptionCache[value];

            string? str;
            if (_descriptionCache.TryGetValue(value, out str)) return str;


            // Finds the enum member's field by its name. A value without a single named member,
            // such as combined flags, finds no field and falls back to ToString().
            var fieldInfo = value.GetType().GetField(value.ToString());
            var attribute = fieldInfo?.GetCustomAttribute<DescriptionAttribute>(false);
            str = attribute?.Description ?? value.ToString();

            // The cache is shared between threads; when another thread cached the same value
            // first, its entry is kept.
            _descriptionCache.TryAdd(value, str ?? value.ToString());

            return str;
        }

        public static string GetVersionStr(this System.Reflection.Assembly asm)
        {
            var ver = asm.GetName().Version;
            return $"{ver.Major}.{ver.Minor}";
        }
    }
}
