using System;

namespace DeloProvider
{
    /// <summary>
    /// Реализуется в цел. классами "ВХОДЯЩИЙ ДОКУМЕНТ" и "ПИСЬМО"
    /// </summary>
    public interface IBaseRcEd
    {
        /// <summary>
        /// Identifier of the card.
        /// </summary>
        int Isn { get; }
        /// <summary>Вид документа</summary>
        EdDocGroupModel DocGroup { get; }
        /// <summary>Регистрационный номер документа</summary>
        string RegNum { get; }
        /// <summary>Регистрационный номер документа</summary>
        string OrderNum { get; }
        /// <summary>Кол-во экземпляров</summary>
        string Specimen { get; }
        /// <summary>Дата документа</summary>
        DateTime DocDate { get; }
        /// <summary>
        /// ErrCode and ErrText report the outcome of loading or saving the card.
        /// </summary>
        int ErrCode { get; }
        /// <summary>
        /// Text describing the error reported by ErrCode.
        /// </summary>
        string ErrText { get; }
    }
}
