using System.ComponentModel;

namespace SolteTia.Enums
{
    /// <summary>
    /// Наличие атрибута: обязателен, допускается или отсутствует.
    /// </summary>
    public enum IsHaveAtributeOperationKind
    {
        [Description("Обязателен")]
        Required = 0,
        [Description("Допускается")]
        Allowed = 1,
        [Description("Отсутствует")]
        Absent = 2
    }
}
