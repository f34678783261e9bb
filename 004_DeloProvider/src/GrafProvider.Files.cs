/*
 * Lists the files attached to a registration card by sending a query through CoreHost and mapping
 * each returned record to an RcFileInfo. UploadFileAsync reuses that listing after the upload call
 * to find the new file's identifier.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;

using System.IO;
using System.IO.Compression;


using System.Threading.Tasks;

namespace DeloProvider {
  public sealed partial class GrafProvider : BaseProvider, IDeloProvider {

    public async Task<RcFileInfo[]> GetFileListAsync(int rcIsn, bool fillSigContent = false) {
      // The card identifier is concatenated into the query text, which asks only for the five
      // fields read below.
      string query = @"{getDocRc(isnDoc:" + rcIsn + "){refFiles{" +
          "isnRefFile,description,insDate,name,filesize" +
          "}}}";

      QueryContainer qc = new QueryContainer(query);

      QueryExecutionResponse response = await CoreHost.ExecuteAsync(qc);

      RcFileInfo[] result = new RcFileInfo[response.Obj.data.getDocRc.refFiles.Count];

      for (int i = 0; i < response.Obj.data.getDocRc.refFiles.Count; i++) {
        dynamic file = response.Obj.data.getDocRc.refFiles[i];

        result[i] = new RcFileInfo(
          file.isnRefFile,
          file.description,
          file.insDate,
          Path.GetExtension((string)file.name),
          file.filesize);

        result[i].Sigs = new RkFileSign[1];
        // Each file gets one signature entry built from the fixed "graf" value, not from the
        // response.
        result[i].Sigs[0] = new RkFileSign("graf");
      }

      return result;
    }

    public async Task<int> UploadFileAsync(int rcIsn, string pathToFile, string description = null) {
      await CoreHost.UploadFileAsync(rcIsn, pathToFile, description);
      RcFileInfo[] files = await GetFileListAsync(rcIsn);
      // The entry with the latest InsDate is taken as the uploaded file; if the list is empty,
      // First throws InvalidOperationException.
      return files.OrderByDescending(x => x.InsDate).First().Isn;
    }
  }
}
