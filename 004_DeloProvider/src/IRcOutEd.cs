using System;
using System.Collections.Generic;

namespace DeloProvider
{
    /// <summary>
    /// Unlike IRcInEd and IRcLetEd, this does not extend IBaseRcEd, so it redeclares the card
    /// members itself.
    /// </summary>
    public interface IRcOutEd
    {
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
        /// <summary>Кто подписал документ. Регистрационная карточка прочих документов.</summary>
        EdDepartment PersonSign { get; }
        /// <summary>Кто подписал письмо. Карточка исходящего письма.</summary>
        List<EdSign> PersonSigns { get; }
        /// <summary>Краткое соредержание</summary>
        string Consist { get; }
        /// <summary>Краткое содержание. Длинное, многострочное описание документа</summary>
        string Contents { get; }
        /// <summary>Картотека-шкаф:полка</summary>
        EdCardIndex Cardreg { get; }
        /// <summary>Кабинет запоминающий вид карточки у документа</summary>
        EdCabinet Cabreg { get; }
        /// <summary>Режим редактирования для данного пользователя</summary>
        bool AccessMode { get; }
        /// <summary>Уровень</summary>
        EdSecurity Security { get; }
        /// <summary>Исполнитель</summary>
        List<EdDepartment> Executors { get; }
        /// <summary>Исполнитель</summary>
        EdDepartment Executor { get; }
        /// <summary>Комментарии в карточки в виде многострочного текста</summary>
        string Note { get; }
        /// <summary> признак А. </summary>
        AddressFlagKind? AddressFlag { get; }
        /// <summary> признак К. </summary>
        IsControlKind? IsControl { get; }
        /// <summary> Доложить до </summary>
        DateTime? PlanDate { get; }
        /// <summary> Исполнить до </summary>
        DateTime? FactDate { get; }
        /// <summary> Повторить через </summary>
        int? Delta { get; }
        /// <summary>
        /// Cards, Links, Rubrics, AddProps, Addrs and Files are mutable lists exposed through
        /// get-only properties, so callers can change their contents.
        /// </summary>
        List<EdAccessCard> Cards { get; }
        /// <summary> Ссылки на другие карточки </summary>
        List<EdLinkCard> Links { get; }

        // Рубрики(Rubric)
        List<EdRubric> Rubrics { get; }
        /// <summary> Доп реквизиты </summary>
        List<EdAddProp> AddProps { get; }
        /// <summary> Адресаты </summary>
        List<EdAddresse> Addrs { get; }
        /// <summary>
        /// Attached files of the card.
        /// </summary>
        List<EdFile> Files { get; }
    }
}
