namespace DeloProvider
{
    /// <summary>
    /// Набор методов для доступа к хранимым процедурам Гарант:Дело
    /// </summary>
    public static partial class AsyncStoredProcs
    {
    }
}
