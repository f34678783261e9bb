/*
 * Reads the registration card with the given ISN and, only for object kinds 1 or 2, turns each
 * external correspondent into a DpCoverDoc; any other kind yields an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeloProvider
{
    public sealed partial class EapiProvider : BaseProvider, IDeloProvider
    {
        public async System.Threading.Tasks.Task<DpCoverDoc[]> GetCoverDocsAsync(int rcIsn)
        {
            System.Collections.Generic.List<DpCoverDoc> result = new System.Collections.Generic.List<DpCoverDoc>();

            dynamic rc = await EosLogic.GetRcAsync(rcIsn);
            
            dynamic razd = rc._ObjectKind == 1 || rc._ObjectKind == 2; //Папка или картотека

            if (razd)
            {
                // CorrespCnt sets how many Corresp entries are read by index; zero gives an empty
                // result.
                int cnt = Convert.ToInt32(rc.CorrespCnt);

                for (int i = 0; i < cnt; i++)
                {
                    EApi.Correspondent correspondent = rc.Corresp[i];
                    
                    // Correspondents of any other kind add no entry.
                    if (correspondent.Kind == 2)//Внешняя
                    {
                        string corr = null;
                        
                        // Without an attached organization the name passed to DpCoverDoc stays
                        // null.
                        if (correspondent.Organiz != null)
                            corr = (correspondent.Organiz as EApi.Organiz).Name;

                        DpCoverDoc vm = new DpCoverDoc(correspondent.Isn, correspondent.Contents, corr, correspondent.OutNum, correspondent.OutDate, correspondent.Sign, correspondent.Consists, correspondent.Note);
                       
                        result.Add(vm);

                        corr = null;
                    }

                    
                }

                return result.ToArray();
            }


            // Callers get an empty array, never null.
            return result.ToArray();
        }
    }
}
