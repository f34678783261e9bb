/*
 * Holds a department entry's Isn and a Surname assigned inside the assembly.
 */
namespace DeloProvider
{
    public sealed class EdDepartment
        : EApiBase
    {
        #region Ctor

        internal EdDepartment(int isn) : base(isn)
        {
        }

        #endregion

        public string Surname { get; internal set; }
    }
} // namespace
