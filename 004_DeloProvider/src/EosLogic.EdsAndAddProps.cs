/*
 * Looks up a registration card (Rc) by ISN through ApiQueries and works with its attached files,
 * their EDS entries and its additional properties. The UnloadEds overloads clear the target path,
 * then save the first matching EDS there and report success through the out flag.
 * FileContentExists checks whether a file's Contents is DBNull. The add-prop readers either wrap
 * each AddProp of the card or read a single column through SQL, and both swallow errors.
 */
using EApi;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

namespace DeloProvider
{
    public static partial class EosLogic
    {
        public static void UnloadEds(int rcIsn, int edsIsn, string filePath, out bool success)
        {
            // Deleting before the search means no file is left at filePath when no EDS matches,
            // and success stays false.
            if (File.Exists(filePath))
                File.Delete(filePath);
            success = false;
            var rc = ApiQueries.GetFirstItem(new Dictionary<string, string> { { "Rc.ISN", rcIsn.ToString() } });
            foreach (Files file in rc.Files)
                foreach (FileEDS eds in file.EDS)
                    if (eds.Isn == edsIsn)
                    {
                        eds.SaveToFile(filePath);
                        success = true;
                        return;
                    }
        }
        /// <summary>
        /// Same as the overload above, but it only searches the file whose Isn equals fileIsn, so
        /// an EDS with that Isn under another file is ignored.
        /// </summary>
        public static void UnloadEds(int rcIsn, int fileIsn, int edsIsn, string filePath, out bool success)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
            success = false;
            var rc = ApiQueries.GetFirstItem(new Dictionary<string, string> { { "Rc.ISN", rcIsn.ToString() } });
            foreach (Files file in rc.Files)
                if (file.Isn == fileIsn)
                    foreach (FileEDS eds in file.EDS)
                        if (eds.Isn == edsIsn)
                        {
                            eds.SaveToFile(filePath);
                            success = true;
                            return;
                        }
        }

        public static bool FileContentExists(EdFile edFile)
        {
            var rc = ApiQueries.GetFirstItem(new Dictionary<string, string> { { "Rc.ISN", edFile.ParentRcIsn.ToString() } });
            foreach (Files file in rc.Files)
                if (file.Isn == edFile.Isn)
                {
                    // Only DBNull counts as missing; any other value, null included, yields true.
                    if (file.Contents is DBNull)
                        return false;
                    else
                        return true;
                }
            // Reached when the card has no file with edFile.Isn.
            return false;
        }

        [Obsolete("Method to slow. Use GetAddPropValue")]
        public static List<EdAddProp> GetAddProps(int rcIsn)
        {
            List<EdAddProp> list = new List<EdAddProp>();
            // On any exception, the properties added so far are returned, which may be none.
            try
            {
                dynamic rc = ApiQueries.GetFirstItem(new Dictionary<string, string> { { "Rc.ISN", rcIsn.ToString() } });
                foreach (AddProp ap in rc.AddProps)
                {
                    list.Add(new EdAddProp(rc, ap));
                }
            }
            catch
            {

            }

            return list;
        }

        public static string GetAddPropValue(int rcIsn, string apiName)
        {
            string s = null;
            try
            {
                // The name is pasted into SQL text, so only identifier-shaped names pass; for
                // example, "DOC_DATE" is queried, while "a b" returns null.
                if (apiName == null || !Regex.IsMatch(apiName, "^[A-Za-z_][A-Za-z0-9_]*$"))
                    return s;

                DataTable dt = SqlQueries.ExecQuery($"select {apiName} from ar_rc_value where isn_rc={rcIsn}", "GetAddPropValue");

                // Zero rows or several rows leave the result null.
                if (dt.Rows.Count == 1)
                {
                    s = Convert.ToString(dt.Rows[0][0]);
                }
            }
            catch
            {
            }
            return s;
        }
    }
}
