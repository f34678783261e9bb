/*
 * Fetches a document's reference links with a query run through CoreHost and maps each to a
 * DpRefLink, awaiting GetFlatRcAsync for every linked document in turn.
 */
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EdExtensions;

namespace DeloProvider
{
    public sealed partial class GrafProvider : BaseProvider, IDeloProvider
    {
        public async Task<DpRefLink[]> GetDocRcAsync(int rcIsn)
        {
            // The document number is spliced straight into the query text.
            var query = "{getDocRc(isnDoc:" + rcIsn + "){refLinks{isnRefLink,isnLinkedDoc,linkCl{isnLclassif,classifName}}}}";
            var queryContainer = new QueryContainer(query);
            var res = await CoreHost.ExecuteAsync(queryContainer);
            // Sized from the response's link count, so output keeps server order; no links gives
            // an empty array.
            var links = new DpRefLink[res.Obj.data.getDocRc.refLinks.Count];
            for (var i = 0; i < res.Obj.data.getDocRc.refLinks.Count; i++)
            {
                var link = res.Obj.data.getDocRc.refLinks[i];
                var refLink = new DpRefLink();
                refLink.Isn = Convert.ToInt32(link.isnRefLink);
                // If conversion or loading throws, RcLink keeps its default and the link is still
                // returned.
                try
                {
                    var linkedIsn = Convert.ToInt32(link.isnLinkedDoc);
                    refLink.RcLink = await GetFlatRcAsync(linkedIsn);
                }
                catch
                {
                }
                refLink.LinkIsn = Convert.ToInt32(link.linkCl.isnLclassif);
                refLink.LinkName = Convert.ToString(link.linkCl.classifName);
                links[i] = refLink;
            }
            return links;
        }
    }
}
