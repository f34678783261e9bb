/*
 * Builds an array of DpRefLink records from the links of the card found by rcIsn, loading each
 * linked card through GetFlatRcAsync.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace DeloProvider
{
	public sealed partial class EapiProvider: BaseProvider, IDeloProvider
	{
		async Task<DpRefLink[]> GetDpLinksAsync(string link, string rcIsn)
		{
			dynamic rc = EosLogic.GetRc(Convert.ToInt32(rcIsn));
			// LinkCnt sizes the result, so a card with no links yields an empty array.
			int linkCnt = Convert.ToInt32(rc.LinkCnt);
			var dpLinks = new DpRefLink[linkCnt];
			for (int i = 0; i < linkCnt; i++)
			{
				EApi.LinkRef linkRef = rc.LinkRef[i];
				var dpLink = new DpRefLink();
				dpLink.Isn = Convert.ToInt32(linkRef.Isn);
				// Any failure here is swallowed, leaving RcLink unset while the link's other
				// fields are still filled.
				try
				{
					var rcLinkIsn = Convert.ToInt32(linkRef.RcLink.Isn);
					dpLink.RcLink = await GetFlatRcAsync(rcLinkIsn);
				}
				catch { }
				dpLink.LinkIsn = Convert.ToInt32(linkRef.TypeLink.Isn);
				dpLink.LinkName = Convert.ToString(linkRef.TypeLink.Name);
				// A link type with no back link leaves BackLinkIsn and BackLinkName null.
				if (linkRef.TypeLink.BackLink != null)
				{
					dpLink.BackLinkIsn = Convert.ToInt32(linkRef.TypeLink.BackLink.Isn);
					dpLink.BackLinkName = Convert.ToString(linkRef.TypeLink.BackLink.Name);
				}
				dpLinks[i] = dpLink;
			}
			return dpLinks;
		}

	}
}
