/*
 * Holds a document group's Isn plus its DCode and RcKind, both assigned inside the assembly after
 * construction.
 */
namespace DeloProvider
{
    public sealed class EdDocGroup
        : EApiBase
    {
        #region Ctor

        internal EdDocGroup(int isn) : base(isn)
        {
        }

        #endregion

        public string DCode { get; internal set; }

        public RcType RcKind { get; internal set; }
    }
} // namespace
