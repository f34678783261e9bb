namespace DeloProvider
{
    /// <summary>
    /// A card index that has access to a card (IRcOutEd.Cards).
    /// </summary>
    public sealed class EdAccessCard : EApiBase
    {
    }
} // namespace
