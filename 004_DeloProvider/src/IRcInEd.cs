namespace DeloProvider
{
    /// <summary>
    /// Adds only DocKind to the shared card members of IBaseRcEd.
    /// </summary>
    public interface IRcInEd : IBaseRcEd
    {
        /// <summary>До сих пор не используем это свойство.</summary>
        string DocKind { get; }
    }
}
