using System.ComponentModel;

namespace SolteTia.Enums
{
    /// <summary>
    /// Результат отправки пакета. Значения начинаются с 1: у отправленного пакета, ответ на который
    /// еще не получен, остается 0.
    /// </summary>
    public enum SentPackageResultKind
    {
        [Description("Принят")]
        OK = 1,
        [Description("Ошибка")]
        ERROR = 2,
        [Description("Сбой отправки")]
        _2Failure = 3
    }
}
