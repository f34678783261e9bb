/*
 * Holds compile-time file and folder name strings for dictionary data. EosDeloSettings combines
 * FOLDER_NAME_DICTIONARY with a base directory to form the dictionary root path.
 */
namespace MELVILIA.AIS.EosDelo
{
    public static class EosDeloConstants
    {
        public const string FILE_NAME_DICTIONARY_NCES = "dictionaryData.xml";
        public const string FILE_NAME_DICTIONARY_NCES_ARCHIVE = "dictionaryData.zip";

        public const string FOLDER_NAME_DICTIONARY = "Dictionary";
        public const string FOLDER_NAME_ORGANIZATION = "Organization";
        public const string FOLDER_NAME_DOCUMENTKIND = "DocumentKind";
        public const string FOLDER_NAME_FILETYPE = "FileType";
        public const string FOLDER_NAME_IDADMINPROC = "IDAdminProc";

    }
}
