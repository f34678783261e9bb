/*
 * Exposes process-wide settings as static members: a lazily computed dictionary root folder, an
 * identifier string and a database web-user password.
 */
using System;
using System.IO;

namespace MELVILIA.AIS.EosDelo
{
    public static class EosDeloSettings
    {
        public static string DictionaryRootFolder {
            get {
                // Computed on first read and cached, so later changes to HomeDir have no effect
                // once a path is stored.
                if (string.IsNullOrEmpty(_dictionaryRootFolder)) {
                    // With no home directory, the application base directory is used, e.g. base
                    // C:\App\ gives C:\App\Dictionary.
                    if (string.IsNullOrEmpty(Constants.GeneralConstants.HomeDir)) {
                        _dictionaryRootFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                            EosDeloConstants.FOLDER_NAME_DICTIONARY);
                    }
                    else {
                        _dictionaryRootFolder = Path.Combine(Constants.GeneralConstants.HomeDir,
                                                            EosDeloConstants.FOLDER_NAME_DICTIONARY);
                    }
                }
                return _dictionaryRootFolder;
            }
        }
        public static string NSIIdentifier = string.Empty;

        /// <summary>
        /// Password of the EDMS database's web user, with which OleQueriesCustom changes a case's state.
        /// </summary>
        public static string WebUserPassword = "web_user";

        private static string _dictionaryRootFolder;

    }
}
