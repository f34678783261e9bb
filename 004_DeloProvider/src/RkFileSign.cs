/*
 * Keeps the signer string given at construction; Content is assigned later from inside the
 * assembly.
 */
using EdExtensions;

namespace DeloProvider
{
    public sealed class RkFileSign
    {
        internal RkFileSign(string fullSignerStr)
        {
            FullSignerStr = fullSignerStr;
        }

        public string FullSignerStr { get; }

        public string Content { get; internal set; }

    }
}
