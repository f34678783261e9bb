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
			int LinkCnt = Convert.ToInt32(rc.LinkCnt);
			// The array is sized from LinkCnt, so LinkRef must hold at least that many entries.
			var DpLinks = new DpRefLink[LinkCnt];
			for (int i = 0; i < LinkCnt; i++)
			{
				EApi.LinkRef _link = rc.LinkRef[i];
				var dpLink = new DpRefLink();
				dpLink.Isn = Convert.ToInt32(_link.Isn);
				try
				{
					var rcLinkIsn = Convert.ToInt32(_link.RcLink.Isn);
					dpLink.RcLink = await GetFlatRcAsync(rcLinkIsn);
				}
				catch { }
				dpLink.LinkIsn = Convert.ToInt32(_link.TypeLink.Isn);
				dpLink.LinkName = Convert.ToString(_link.TypeLink.Name);
				// A link type with no back link leaves BackLinkIsn and BackLinkName null.
				if (_link.TypeLink.BackLink != null)
				{
					dpLink.BackLinkIsn = Convert.ToInt32(_link.TypeLink.BackLink.Isn);
					dpLink.BackLinkName = Convert.ToString(_link.TypeLink.BackLink.Name);
				}
				DpLinks[i] = dpLink;
			}
			return DpLinks;
		}

	}
}
