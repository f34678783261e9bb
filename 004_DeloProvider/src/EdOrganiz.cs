/*
 * Holds an organization's Isn and a Name assigned inside the assembly after construction.
 */
namespace DeloProvider
{
    public sealed class EdOrganiz
        : EApiBase
    {
        #region Ctor

        internal EdOrganiz(int isn) : base(isn)
        {
        }

        #endregion

        public string Name { get; internal set; }
    }
} // namespace
