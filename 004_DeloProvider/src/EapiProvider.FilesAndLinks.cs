/*
 * Works with a registration card's attached files and links to other cards: it unloads a file's
 * content to disk, uploads a new file, lets the user pick a nomenclature in a modal dialog, adds a
 * link, and reads send records and links through SQL queries. Each method stands alone and goes
 * through the static helpers EosLogic, AsyncStoredProcs, SqlQueries and HeadWrapper. No state is
 * kept between calls.
 */
using EApi;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeloProvider
{
    public sealed partial class EapiProvider : BaseProvider, IDeloProvider
    {
        /// <summary>
        /// Scans the card's files for a matching isn, unloads that file's content into a fresh temp
        /// folder and copies the first unloaded file into a new GUID subfolder of targetFolder. The
        /// copy is named from the isn and extension: fileIsn 42 with Ext ".pdf" gives
        /// "targetFolder\&lt;guid&gt;\42.pdf", and that path is returned. It throws when the card,
        /// file or content is missing or nothing was unloaded.
        /// </summary>
        public async Task<string> DownloadFileAsync(int rcIsn, int fileIsn, string targetFolder)
        {
            dynamic rc = await EosLogic.GetRcAsync(rcIsn);
            if (rc == null)
                throw new Exception($"РК (isn:{rcIsn}) не найдена.");

            if (rc.FilesCnt == 0)
                throw new Exception("РК не содержит файлов");

            // The dynamic count is converted once so the loop bound is a plain int.
            int filesCnt = Convert.ToInt32(rc.FilesCnt);
            for (int i = 0; i < filesCnt; i++)
            {
                Files file = rc.Files[i];
                int _fileIsn = Convert.ToInt32(file.Isn);
                if (_fileIsn == fileIsn)
                {
                    Contents c = file.Contents;
                    if (c == null)
                        throw new Exception("Нет доступа к содержимому файла.");

                    // A new random folder means any file found in it after Prepare came from this
                    // content.
                    string tempFileFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                    Directory.CreateDirectory(tempFileFolder);

                    c.Prepare(tempFileFolder, "");

                    // Only the first unloaded file is copied; any others are removed with the temp
                    // folder.
                    string[] unloadedFiles = Directory.GetFiles(tempFileFolder);

                    if (unloadedFiles.Length == 0)
                        throw new Exception(("Не удалось выгрузить файл.\r\n" + c.ErrText).Trim());

                    // A unique subfolder keeps repeated downloads of the same file from clashing,
                    // since File.Copy here does not overwrite.
                    string subFolder = Path.Combine(targetFolder, Guid.NewGuid().ToString());
                    Directory.CreateDirectory(subFolder);

                    string targetFileName = Path.Combine(subFolder, string.Format("{0}{1}", fileIsn, file.Ext));

                    File.Copy(unloadedFiles[0], targetFileName);

                    c.UnPrepare();

                    Directory.Delete(tempFileFolder, true);

                    return targetFileName;
                }
            }
            throw new Exception(string.Format("Файл с Isn {0} не найден.", fileIsn));
        }

        /// <summary>
        /// The description falls back to the file name when empty: "C:\docs\scan.pdf" with no
        /// description gives "scan.pdf". The card's kind is looked up first and passed as
        /// aKind_Doc, and the returned value is the stored procedure's result.
        /// </summary>
        public async Task<int> UploadFileAsync(int rcIsn, string pathToFile, string description = null)
        {
            string fileName = Path.GetFileName(pathToFile);

            string newDescription = string.IsNullOrEmpty(description) ? fileName : description;

            int? uploadFileResult = await AsyncStoredProcs.SaveFileWfAsync(
                rcIsn: rcIsn,
                aKind_Doc: (int)await GetRcTypeAsync(rcIsn),
                description: newDescription,
                category: null, securLevel: null, lockFlag: null, accessDues: null, dontDelFlag: null,
                fileName: pathToFile,
                applyEds: 0);

            if (uploadFileResult.HasValue)
                return uploadFileResult.Value;
            
            throw new Exception("надо обработать");
        }

        /// <summary>
        /// Each nomenclature is attached to the department whose DUE equals its own. Nomenclatures
        /// matching no department are not offered, and cancelling the dialog returns null.
        /// </summary>
        public async Task<NomenclModel> SelectNomenclAsync()
        {
            DepartmentModelSS[] deps = await SqlQueries.GetDepsForNomenclSelectorAsync();

            NomenclModel[] noms = await SqlQueries.RegFillNomenklsAsync();

            foreach (DepartmentModelSS dep in deps)
            {
                dep.NomenclList.AddRange(noms.Where(x => x.DUE == dep.DUE));
            }

            using (NomenklSelectorDialog w = new NomenklSelectorDialog(deps))
            {
                DialogResult wResult = w.ShowDialog();

                if (wResult == DialogResult.OK)
                    return w.SelectedNomenclature;
                return null;
            }
        }

        /// <summary>
        /// The link is recorded with the active user's main card code as cardDue.
        /// </summary>
        public async Task AddRefLinkAsync(int mainRcIsn, int linkedRcIsn, int linkIsn)
        {
            await AsyncStoredProcs.AddLinkAsync(
                   docIsn: mainRcIsn,
                   linkDocIsn: linkedRcIsn,
                   linkIsn: linkIsn,
                   linkedNum: null,
                   cardDue: HeadWrapper.ActiveUserMainCard.DCode,
                   urlStr: null);
        }

        [Obsolete("rename with GetRefSendByIsnAsync - GetRcAddrsAsync")]
        public async Task<AddrModel> GetRefSendByIsnAsync(int isnRefSend)
        {
            // Builds a model from the first row only. It returns null when the query yields no
            // table or no rows.
            string query = "SELECT ISN_REF_SEND, ISN_REF_DOC, SEND_PERSON, ISN_DELIVERY, SEND_DATE, ISN_CONTACT, NOTE, REG_N, REG_DATE " +
                $"FROM REF_SEND WHERE ISN_REF_SEND={isnRefSend}";

            DataTable dt = await SqlQueries.ExecQueryAsync(query, "GetRefSendByIsnAsync");

            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    AddrModel result = new AddrModel(
                        isnRefSend: Convert.ToInt32(row["ISN_REF_SEND"]),
                        isnRefDoc: Convert.ToInt32(row["ISN_REF_DOC"]),
                        sendPerson: row["SEND_PERSON"],
                        isnDelivery: row["ISN_DELIVERY"],
                        sendDate: row["SEND_DATE"],
                        isnContact: row["ISN_CONTACT"],
                        note: row["NOTE"],
                        regN: row["REG_N"],
                        regDate: row["REG_DATE"]);
                    return result;
                }
            }

            return null;
        }

        public async Task<DpRefLink[]> GetRefLinksAsync(int rcIsn)
        {
            // Inner joins leave out links whose linked document has no RC_COMPOSITION row or whose
            // link type is missing. The link type column is aliased and read back by that same
            // alias.
            string query = "SELECT rl.ISN_REF_LINK, le.NAME AS \"Тип связи\", rl.ISN_LINK_DOC_BASE, rl.ISN_LINK_DOC, rl.LINK_LOCAL_UV, rl.NOTE " +
                "FROM REF_LINKS rl " +
                "  JOIN RC_COMPOSITION rc_l ON rc_l.ISN_RC_CONTENT = rl.ISN_LINK_DOC " +
                "  JOIN LINK_EXIST le ON le.ISN_LINK_EXIST = rl.ISN_LINK_EXIST " +
                $"WHERE rl.ISN_LINK_DOC_BASE = {rcIsn}";

            DataTable dt = await SqlQueries.ExecQueryAsync(query, "GetRefLinksAsync");

            // The linked card is given by its isn only; its kind stays undetermined.
            return dt.Rows.Cast<DataRow>().Select(x =>
                new DpRefLink { Isn = Convert.ToInt32(x["ISN_REF_LINK"]),
                  LinkName = x["Тип связи"].ToString(),
                  RcLink = new DpFlatRc(Convert.ToInt32(x["ISN_LINK_DOC"]), 0) }).ToArray();
        }

    }
}
