using EdExtensions;

namespace DeloProvider
{
    /// <summary>
    /// Рубрика.
    /// </summary>
    public sealed class DpRubric
    {
        /// <summary>
        /// The constructor is internal, so only this assembly creates rubrics and fills Code and
        /// Name.
        /// </summary>
        internal DpRubric() { }

        /// <summary>
        /// Код рубрики.
        /// </summary>
        public string Code { get; internal set; }

        /// <summary>
        /// Название рубрики.
        /// </summary>
        public string Name { get; internal set; }
    }
}
