using System;

namespace DeloProvider
{
    /// <summary>
    /// Карточка сопроводительного документа
    /// </summary>
    public sealed class DpCoverDoc
    {
        /// <summary>
        /// All fields come untyped from the database row and are converted once here, so the card
        /// is immutable after construction.
        /// </summary>
        internal DpCoverDoc(dynamic isn, dynamic contents, dynamic corresp, dynamic outNum, dynamic outDate, dynamic signer, dynamic consists, dynamic note)
        {
            Isn = Convert.ToInt32(isn);
            Contents = Convert.ToString(contents);
            Corresp = Convert.ToString(corresp);
            OutNum = Convert.ToString(outNum);
            // The date arrives untyped and is parsed with the current culture; if parsing fails,
            // OutDate stays null instead of throwing, so callers must handle a missing date.
            if (DateTime.TryParse(Convert.ToString(outDate), out DateTime outDateRes))
            {
                OutDate = outDateRes;
            }
            Signer = Convert.ToString(signer);
            Consists = Convert.ToString(consists);
            Note = Convert.ToString(note);
        }

        /// <summary>
        /// Номер строки в таблице БД Дело
        /// </summary>
        public int Isn { get; }
        /// <summary>
        /// Краткое содержание
        /// </summary>
        public string Contents { get; }
        /// <summary>
        /// Корреспондент
        /// </summary>
        public string Corresp { get; }
        /// <summary>
        /// Номер исходящего документа на предприятии
        /// </summary>
        public string OutNum { get; }
        /// <summary>
        /// Дата исходящего документа на предприятии
        /// </summary>
        public DateTime? OutDate { get; }
        /// <summary>
        /// Подписавший
        /// </summary>
        public string Signer { get; }
        /// <summary>
        /// Состав докумета или приложения
        /// </summary>
        public string Consists { get; }
        /// <summary>
        /// Примечание
        /// </summary>
        public string Note { get; }
    }
}
