namespace SolteTia.Enums
{
    /// <summary>
    /// Тип электронной подписи файла.
    /// </summary>
    public enum EdsTypeKind
    {
    }
}
