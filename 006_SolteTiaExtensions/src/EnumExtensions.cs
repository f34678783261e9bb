using System;
using System.Reflection;
using SolteTia.Enums;


namespace SolteTia.Extensions
{
    public static class EnumExtensions
    {
        public static string GetStorageCode(this Enum value)
        {
            if (value == null) return null;
            // Looks up the enum member by its name; a flags combination or undefined value has no
            // such field, so fi is null and the name is used.
            var fi = value.GetType().GetField(value.ToString());
            var attr = fi?.GetCustomAttribute<StorageCodeAttribute>(false);
            // Members without StorageCodeAttribute fall back to their enum name.
            return attr?.ShortName ?? value.ToString();
        }
    }
}
