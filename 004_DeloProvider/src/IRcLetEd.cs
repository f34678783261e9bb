namespace DeloProvider
{
    /// <summary>
    /// Same shape as IRcInEd: shared card members plus DocKind.
    /// </summary>
    public interface IRcLetEd : IBaseRcEd
    {
        /// <summary>До сих пор не используем это свойство.</summary>
        string DocKind { get; }
    }
}
