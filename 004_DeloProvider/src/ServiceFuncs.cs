/*
 * Builds .txt file paths in a DeloProvider folder under the user's application data, opens a
 * file's folder through Process.Start, and removes the "(неактивен)" marker from organisation
 * names.
 */
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace DeloProvider
{
    public static class ServiceFuncs
    {
        internal static string GenerateFileName(string logFileName)
        {
            var logStoreFolderPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "DeloProvider");
            // Creates the folder on first use; CreateDirectory also makes any missing parent
            // folders.
            if (!Directory.Exists(logStoreFolderPath))
            {
                Directory.CreateDirectory(logStoreFolderPath);
            }
            return Path.Combine(logStoreFolderPath, logFileName + ".txt");
        }

        internal static void OpenLogStorage(string filePath)
        {
            Process.Start(Path.GetDirectoryName(filePath));
        }

        public static string GetOrgNameWithoutNonActivePrefix(string orgName)
        {
            // Only the exact word "(неактивен)" is removed, in any letter case.
            string cleanOrgName = Regex.Replace(orgName, @"\(неактивен\)", "",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Trim removes the space left by the marker, so "Org (НЕАКТИВЕН)" becomes "Org " and
            // then "Org".
            return cleanOrgName.Trim();
        }
    }
}
