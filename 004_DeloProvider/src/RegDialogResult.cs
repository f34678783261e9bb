namespace DeloProvider
{
    /// <summary>
    /// Результат диалога регистрации РК.
    /// </summary>
    public sealed class RegDialogResult
    {
    }
}
