using System.ComponentModel;

namespace SolteTia.Enums
{
    /// <summary>
    /// Признак (срок) хранения дела. Описания - подписи для пользователя, каждая разбирается
    /// StoreAttributeKindConverter.TryParse обратно в свой признак (кроме None).
    /// </summary>
    public enum StoreAttributeKind
    {
        [Description("Не указан")]
        None = 0,
        [Description("Постоянное хранение")]
        Permanent = 1,
        [Description("Временное (11 лет и более)")]
        Normal = 2,
        [Description("Временное (до 10 лет включительно)")]
        EventuallyDestroy = 3,
        [Description("Личный состав")]
        PersonalStorage = 4
    }
}
