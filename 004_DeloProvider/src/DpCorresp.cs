using System;

namespace DeloProvider
{
    /// <summary>
    /// Карточка корреспондента
    /// </summary>
    public sealed class DpCorresp
    {
        private string _SignerFIO;
        internal DpCorresp() { }
        /// <summary>
        /// Информация об организации
        /// </summary>
        public DpOrganiz Organiz { get; internal set; }
        /// <summary>
        /// Подписавший
        /// </summary>
        public string SignerFIO
        {
            get { return _SignerFIO; }
            internal set
            {
                _SignerFIO = value;
                // Same splitting as in DpAuthor: the first word becomes the surname and the rest
                // the name and patronymic. A blank value leaves both fields unchanged.
                var fio = (_SignerFIO ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (fio.Length >= 1)
                    SignerFaml = fio[0];

                if (fio.Length > 1)
                    SignerName = string.Join(" ", fio, 1, fio.Length - 1);
            }
        }
        /// <summary>
        /// Фамилия подписавшего
        /// </summary>
        public string SignerFaml { get; internal set; }
        /// <summary>
        /// Имя и отчество подписавшего
        /// </summary>
        public string SignerName { get; internal set; }
    }
}
