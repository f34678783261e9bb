/*
 * A classifier entry has an integer Isn and a name; IClassifTree extends it.
 */
namespace DeloProvider
{
    public interface IClassifList
    {
        int Isn { get; }
        string Name { get; }
    }
}
