using System;

namespace DeloProvider
{
    internal static class ArrayExtensions
    {
        /// <summary>
        /// Новый массив: элементы source и item в конце.
        /// </summary>
        public static T[] AddOne<T>(this T[] source, T item)
        {
            T[] result = new T[source.Length + 1];
            Array.Copy(source, result, source.Length);
            result[source.Length] = item;
            return result;
        }
    }
}
