/*
 * Ties a signature entry's Isn to the department entry of whoever signed.
 */
namespace DeloProvider
{
    public sealed class EdSign
        : EApiBase
    {
        #region Ctor

        internal EdSign(int isn) : base(isn)
        {
        }

        #endregion

        public EdDepartment Who_sign { get; internal set; }
    }
} // namespace
