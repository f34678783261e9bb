using EdExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DeloProvider
{
    public sealed partial class GrafProvider : BaseProvider, IDeloProvider
    {
        /// <summary>
        /// Lists the card's attached files and downloads the first one whose isnRefFile equals
        /// fileIsn. Throws if none matches.
        /// </summary>
        public async Task<string> DownloadFileAsync(int rcIsn, int fileIsn, string targetFolder)
        {
            var query = "{getDocRc(isnDoc:" + rcIsn + "){refFiles{isnRefFile,description,contents,name}}}";
            var queryForDocInfo = new QueryContainer(query);
            var response = await CoreHost.ExecuteAsync(queryForDocInfo);
            for (int i = 0; i < response.Obj.data.getDocRc.refFiles.Count; i++)
            {
                var refFile = response.Obj.data.getDocRc.refFiles[i];
                // isnRefFile comes from a dynamic response, so it is converted before the
                // comparison.
                var foundIsn = Convert.ToInt32(refFile.isnRefFile);
                if (foundIsn == fileIsn)
                {
                    // Contents and description are passed through unchanged, and the first match
                    // ends the search.
                    return await CoreHost.GetFileAsync(targetFolder, refFile.contents, refFile.description);
                }
            }
            throw new Exception($"Файл с Isn {fileIsn} не найден.");
        }

        /// <summary>
        /// Flattens the linked files of each returned card into DpRefLink entries. Returns null,
        /// not an empty array, when none are found.
        /// </summary>
        private async Task<DpRefLink[]> GetChildRegCards(int rcIsn)
        {
            var query = "{getDocRc(isnDoc:" + rcIsn + "){refФайлы{isnLinkFile,Isn,Заголовок,НомерДела}}}";
            var queryForRc = new QueryContainer(query);
            var response = await CoreHost.ExecuteAsync(queryForRc);
            DpFlatRc[] flatRcs = new DpFlatRc[0];
            for (int i = 0; i < response.Obj.getDocRc.data.Count; i++)
            {
                if (response.Obj.getDocRc.data[i].refФайлы.data.Count < 1)
                {
                    continue;
                }
                for (int j = 0; j < response.Obj.getDocRc.data[i].refФайлы.data.Count; j++)
                {
                    // Each entry takes the linked file's Isn with 0 as the second argument. The
                    // registration date comes from the enclosing card, not from the link.
                    flatRcs = flatRcs.AddOne(new DpFlatRc(Convert.ToInt32(response.Obj.getDocRc.data[i].refФайлы.data[j].Isn), 0)
                    {
                        RegNumber = response.Obj.getDocRc.data[i].refФайлы.data[j].НомерДела,
                        RegDate = response.Obj.getDocRc.data[i].regDate,
                        Contents = response.Obj.getDocRc.data[i].refФайлы.data[j].Заголовок
                    });
                }
            }
            if (flatRcs.Length < 1)
            {
                return null;
            }
            DpRefLink[] refLinks = new DpRefLink[flatRcs.Length];
            for (int m = 0; m < flatRcs.Length; m++)
            {
                refLinks[m] = new DpRefLink() { RcLink = flatRcs[m] };
            }
            return refLinks;
        }
    }
}
