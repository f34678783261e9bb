namespace SolteTia.Enums
{
    /// <summary>
    /// Тип объекта, над которым выполняется операция (блокировка CHECKIN).
    /// </summary>
    public enum CheckInTargetType
    {
    }
}
