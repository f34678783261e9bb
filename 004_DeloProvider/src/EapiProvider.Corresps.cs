/*
 * Loads a registration card by its ISN and copies each of its correspondents into a new DpCorresp
 * array. Each entry carries the signer name and, when present, the organization's name, UNP,
 * postal index, email, representatives and region.
 */
using System;
using System.Resources;
using System.Threading.Tasks;
using EdExtensions;
using System.Data.Linq;
using EApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;

namespace DeloProvider
{
    public sealed partial class EapiProvider : BaseProvider, IDeloProvider
    {
        public async Task<DpCorresp[]> GetRcCorrespsAsync(int rcIsn)
        {
            

            // A card that comes back null gives an empty array, not null.
            var rc =  await EosLogic.GetRcAsync(rcIsn);
            if (rc == null) return new DpCorresp[] { };
            // The array size comes from CorrespCnt, not from the Corresp collection, so Corresp is
            // indexed 0 to cnt-1.
            int cnt = Convert.ToInt32(rc.CorrespCnt);
            var result = new DpCorresp[cnt];
            for(var i=0;i<cnt;i++)
            {
                EApi.Correspondent source= rc.Corresp[i];
                var corr=new DpCorresp();
                corr.SignerFIO = Convert.ToString(source.Sign);
                if(source.Organiz != null)
                {
                    EApi.Organiz sourceOrg = source.Organiz;
                    corr.Organiz = new DpOrganiz();
                    corr.Organiz.Name = Convert.ToString(sourceOrg.Name);
                    corr.Organiz.UNP = Convert.ToString(sourceOrg.INN);
                    corr.Organiz.PIndex = Convert.ToString(sourceOrg.PostIndex);
                    corr.Organiz.Email = Convert.ToString(sourceOrg.EMAIL);
                    int ccnt = Convert.ToInt32(sourceOrg.New_ContCnt);
                    // The representatives array is created even when New_ContCnt is 0, so an
                    // organization always has a non-null, possibly empty, list.
                    corr.Organiz._Representatives = new DpRepresentative[ccnt];
                    if(ccnt>0)
                    {
                        for(int j=0;j<ccnt;j++)
                        {
                            corr.Organiz._Representatives[j] = new DpRepresentative(sourceOrg.New_Contact[j]);
                        }
                    }
                    if(sourceOrg.Region != null)
                    {
                        // A Region value that is not EApi.Regions makes this cast throw
                        // InvalidCastException.
                        var eapiRegion = (EApi.Regions)sourceOrg.Region;
                        var dpRegion = new DpRegion(eapiRegion.Isn, eapiRegion.DCode, eapiRegion.Name, eapiRegion.OKATO);
                        corr.Organiz.Region = dpRegion;
                    }
                }
                result[i] = corr;
            }
            return result;
        }
    }
}
