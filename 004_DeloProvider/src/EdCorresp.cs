/*
 * Holds a correspondent's Isn, its Sign string and its organization, the last two assigned inside
 * the assembly.
 */
namespace DeloProvider
{
    public sealed class EdCorresp
        : EApiBase
    {
        #region Ctor

        internal EdCorresp(int isn) : base(isn)
        {
        }

        #endregion

        public string Sign { get; internal set; }

        public EdOrganiz Organiz { get; internal set; }
    }
} // namespace
