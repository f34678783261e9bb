/*
 * Exposes an untyped, settable Files object and a separately settable file count.
 */
namespace DeloProvider
{
    public interface IFileContainer
    {
        object Files { get; set; }
        int FilesCnt { get; set; }
    }

}
