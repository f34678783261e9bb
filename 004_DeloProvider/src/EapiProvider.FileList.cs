/*
 * Turns the object returned by EosLogic.GetRcAsync into an array of file descriptors, one per
 * attached file, each with its signatures' signer names. When fillSigContent is true, each
 * signature is saved to a temporary file and read back as Base64.
 */
using EApi;
using EdExtensions;
using System;
using System.IO;
using System.Threading.Tasks;

namespace DeloProvider
{
    public sealed partial class EapiProvider : BaseProvider, IDeloProvider
    {
        public async Task<RcFileInfo[]> GetFileListAsync(int rcIsn, bool fillSigContent = false)
        {
            dynamic rc = await EosLogic.GetRcAsync(rcIsn);
            int fCnt = Convert.ToInt32(rc.FilesCnt);
            // The array length comes from FilesCnt, so a count of zero returns an empty array
            // rather than null.
            RcFileInfo[] result = new RcFileInfo[fCnt];

            if (fCnt > 0)
            {
                for (int i = 0; i < fCnt; i++)
                {
                    Files sourceFile = rc.Files[i];
                    result[i] = new RcFileInfo(sourceFile.Isn, sourceFile.Descript, sourceFile.Date_CR, sourceFile.Ext, sourceFile.Size);

                    int sCnt = Convert.ToInt32(sourceFile.EDScnt);
                    // Files with no signatures skip the allocation below, so Sigs is left
                    // unassigned for them.
                    if (sCnt <= 0) continue;

                    result[i].Sigs = new RkFileSign[sCnt];

                    for (int j = 0; j < sCnt; j++)
                    {
                        FileEDS sourceSign = sourceFile.EDS[j];
                        string signer = Convert.ToString(sourceSign.Certificate_Owner);
                        RkFileSign sign = new RkFileSign(signer);

                        if (fillSigContent)
                        {
                            // The signature goes through a file on disk because both SaveToFile
                            // and GetSigInBase64 work with a path.
                            string tempSigFile = Path.GetTempFileName();
                            sourceSign.SaveToFile(tempSigFile);
                            sign.Content = OldDeloSigHelper.GetSigInBase64(tempSigFile);
                            File.Delete(tempSigFile);
                        }

                        // Signatures keep their source order, so index j matches EDS[j].
                        result[i].Sigs[j] = sign;
                    }
                }
            }

            return result;
        }
    }
}
