using System;

namespace DeloProvider
{
    /// <summary>
    /// Автор документа/Исполнитель
    /// </summary>
    public sealed class DpAuthor
    {
        private string _SignerFIO;
        internal DpAuthor() { }
        /// <summary>
        /// Адрес электронной почты автора документа
        /// </summary>
        public string Email { get; internal set; }
        /// <summary>
        /// Номер телефона автора документа
        /// </summary>
        public string PIN { get; internal set; }
        /// <summary>
        /// Регион автора документа
        /// </summary>
        public string Region { get; internal set; }
        /// <summary>
        /// Почтовый индекс автора документа
        /// </summary>
        public string PIndex { get; internal set; }
        /// <summary>
        /// Город автора документа
        /// </summary>
        public string City { get; internal set; }
        /// <summary>
        /// Адрес автора документа
        /// </summary>
        public string Address { get; internal set; }
        /// <summary>
        /// Телефон (тел./факс) автора документа
        /// </summary>
        public string Phone { get; internal set; }
        /// <summary>
        /// Подписавший документ
        /// </summary>
        public string SignerFIO
        {
            get
            {
                return _SignerFIO;
            }
            internal set
            {
                _SignerFIO = value;
                // Splits on spaces and drops empty pieces, so repeated spaces do not shift the
                // parts. For example, "Иванов  Иван Иванович" gives SignerFaml "Иванов" and
                // SignerName "Иван Иванович": the name and the patronymic.
                var fio = (_SignerFIO ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if(fio.Length >= 1)
                    SignerFaml = fio[0];

                // With a single word, only the surname is set and SignerName keeps its earlier
                // value. A blank string changes neither field.
                if(fio.Length > 1)
                    SignerName = string.Join(" ", fio, 1, fio.Length - 1);
            }
        }
        /// <summary>
        /// Фамилия подписавшего документ
        /// </summary>
        public string SignerFaml { get; internal set; }
        /// <summary>
        /// Имя и отчество подписавшего документ
        /// </summary>
        public string SignerName { get; internal set; }

        /// <summary>
        /// Городские статусы
        /// </summary>
        public CitizenStatus[] Statuses { get; internal set; }
    }
}
