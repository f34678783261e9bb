using System;

namespace SolteTia.Enums
{
    /// <summary>
    /// Краткое обозначение значения перечисления (EnumExtensions.GetStorageCode).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StorageCodeAttribute : Attribute
    {
        public string ShortName { get; set; }
    }
}
