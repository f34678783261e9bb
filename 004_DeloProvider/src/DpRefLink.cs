namespace DeloProvider
{
    /// <summary>
    /// Информация о связанной карточке
    /// </summary>
    public class DpRefLink
    {
        /// <summary>
        /// RcLink is null until it is assigned. BackLinkIsn is nullable because a link need not
        /// have a back link, while LinkIsn is 0 when it is never set.
        /// </summary>
        internal DpRefLink() { }

        /// <summary>
        /// ISN записи в J_DOCS
        /// </summary>
        public int Isn { get; internal set; }

        /// <summary>
        /// Карточка
        /// </summary>
        public DpFlatRc RcLink { get; internal set; }

        /// <summary>
        /// ISN хоста из J_HAUXDATA для прямой ссылки
        /// </summary>
        public int LinkIsn { get; internal set; }

        /// <summary>
        /// Содержание прямой ссылки
        /// </summary>
        public string LinkName { get; internal set; }

        /// <summary>
        /// ISN хоста из J_HAUXDATA для обратной ссылки
        /// </summary>
        public int? BackLinkIsn { get; internal set; }

        /// <summary>
        /// Содержание обратной ссылки
        /// </summary>
        public string BackLinkName { get; internal set; }
    }
}
