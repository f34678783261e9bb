using System;
using System.Threading.Tasks;

namespace DeloProvider
{
    public sealed partial class GrafProvider
    {
        // The web API offers no query for these card sections, so the GraphQL provider does not
        // give them; EapiProvider does.
        public Task<AddrModel[]> GetRcAddrsAsync(int rcIsn) => throw new NotSupportedException("Адресаты РК не поддерживаются провайдером GraphQL.");

        public Task<DpAuthor[]> GetRcAuthorsAsync(int rcIsn) => throw new NotSupportedException("Авторы РК не поддерживаются провайдером GraphQL.");

        public Task<DpCorresp[]> GetRcCorrespsAsync(int rcIsn) => throw new NotSupportedException("Корреспонденты РК не поддерживаются провайдером GraphQL.");
    }
}
