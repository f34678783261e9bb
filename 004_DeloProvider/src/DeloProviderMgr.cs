/*
 * EAPI gets an EapiProvider, and every other kind gets a GrafProvider.
 */
namespace DeloProvider
{
	public static class DeloProviderMgr
	{
		public static IDeloProvider GetProvider(DeloApiKind api)
		{
			if (api == DeloApiKind.EAPI)
				return new EapiProvider();
			else
				return new GrafProvider();
		}
	}
}
