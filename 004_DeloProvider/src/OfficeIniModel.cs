/*
 * Read-only server and owner names, matching the parameters HeadWrapper.Connect takes.
 */
namespace DeloProvider
{
	public sealed class OfficeIniModel
	{
		public string Server { get; }
		public string Owner { get; }
	}
}
