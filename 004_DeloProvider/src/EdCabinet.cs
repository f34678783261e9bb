/*
 * Empty class with only a parameterless constructor and no state.
 */
namespace DeloProvider
{
    public sealed class EdCabinet
    {
        #region Ctor

        public EdCabinet()
        {
        }

        #endregion
    }
} // namespace
