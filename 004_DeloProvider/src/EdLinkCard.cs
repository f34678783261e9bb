/*
 * Describes a link held by a card: its own Isn, the owning card's Isn, the link type and an RcKind
 * string.
 */
namespace DeloProvider
{
    public sealed class EdLinkCard
        : EApiBase
    {
        #region Ctor

        internal EdLinkCard(int isn, int parentRcIsn) : base(isn)
        {
            ParentRcIsn = parentRcIsn;
        }

        #endregion

        public int ParentRcIsn { get; }

        public EdLink TypeLink { get; internal set; }

        public string RcKind { get; internal set; }
    }
} // namespace
