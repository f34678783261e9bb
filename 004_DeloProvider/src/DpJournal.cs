using EdExtensions;

namespace DeloProvider
{
    /// <summary>
    /// Журнал из карточки
    /// </summary>
    public sealed class DpJournal
    {
        /// <summary>
        /// The constructor is internal; every property is set after creation, so an unfilled
        /// journal keeps Isn 0, Kind at its default value and all flags false.
        /// </summary>
        internal DpJournal() { }

        /// <summary>
        /// ISN записи журнала
        /// </summary>
        public int Isn { get; internal set; }

        /// <summary>
        /// Тип журнала
        /// </summary>
        public JournalKind Kind { get; internal set; }

        /// <summary>
        /// Признак электронного документа
        /// </summary>
        public bool EDocument { get; internal set; }

        /// <summary>
        /// Признак документа на бумажном носителе
        /// </summary>
        public bool OrigFlag { get; internal set; }

        /// <summary>
        /// Признак владельца документа
        /// </summary>
        public bool OwnerFlag { get; internal set; }

        /// <summary>
        /// Прочая информация ( СОДЕРЖАНИЕ или СВ_СПР)
        /// </summary>
        public string Notes { get; internal set; }
    }
}
