/*
 * Holds process-wide settings as static members: version strings, user state, the connection
 * string, a timeout, fixed text constants and the working folder paths. UpdateDirectories fills
 * the folder backing fields from IsDevMode and the application base directory. Each folder
 * property then creates its directory on read if it is missing, so callers receive a path that
 * exists. Because the backing fields start as null, IsDevMode must be set and UpdateDirectories
 * called before any folder property is read. All members are shared static state with no locking.
 */
using System.IO;

namespace MELVILIA.AIS.Constants
{
    public static class GeneralConstants
    {
        public const string HideWrongSedVerArg = "-HideWrongSedVer";

        /// <summary>
        /// Добавлена версия системы, для страницы About.
        /// </summary>
        public static string SysVersion { get; set; }

        /// <summary>
        /// Добавлена версия данных, для страницы About.
        /// </summary>
        public static string DatVersion { get; set; }

        /// <summary>
        /// In the shown code only UpdateDirectories reads this flag, so changing it later does not
        /// move any folder until UpdateDirectories runs again.
        /// </summary>
        public static bool IsDevMode { get; set; }

        /// <summary>
        /// Defaults to false, and CurrentUserId to 0, until something assigns them.
        /// </summary>
        public static bool IsUserCorrect { get; set; }
        public static int CurrentUserId { get; set; } 

        public const string SysName = "Интеграционное ПО \"Электронное ДЕЛО – АИС Ведомственный архив\"";

        /// <summary>
        /// A plain settable value; none of the folder paths below are derived from it.
        /// </summary>
        public static string HomeDir { get; set; }

        /// <summary>
        /// Папка с входящими пакетами.
        /// </summary>
        public static string Folder_IN
        {
            get
            {
                // The check runs on every read, so a folder deleted while the program runs is
                // recreated on the next access. If UpdateDirectories has not run, the field is
                // null: Directory.Exists returns false and CreateDirectory throws
                // ArgumentNullException.
                if (!Directory.Exists(_folder_INC))
                    Directory.CreateDirectory(_folder_INC);
                return _folder_INC;
            }
            // The setter only stores the path, so the directory is created on the next get, not
            // here.
            set
            {
                _folder_INC = value;
            }
        }

        /// <summary>
        /// Папка с исходящими пакетами.
        /// </summary>
        public static string Folder_OUT
        {
            get
            {
                if (!Directory.Exists(_folder_OUT))
                    Directory.CreateDirectory(_folder_OUT);
                return _folder_OUT;
            }
            set
            {
                _folder_OUT = value;
            }
        }

        /// <summary>
        /// Папка с временными файлами.
        /// </summary>
        public static string Folder_TEMP
        {
            get
            {
                if (!Directory.Exists(_folder_TMP))
                    Directory.CreateDirectory(_folder_TMP);
                return _folder_TMP;
            }
            set
            {
                _folder_TMP = value;
            }
        }

        /// <summary>
        /// Папка с экспортируемыми файлами.
        /// </summary>
        public static string Folder_EXPORT
        {
            get
            {
                if (!Directory.Exists(_folder_EXP))
                    Directory.CreateDirectory(_folder_EXP);
                return _folder_EXP;
            }
            set
            {
                _folder_EXP = value;
            }
        }

        /// <summary>
        /// Папка с журналом событий.
        /// </summary>
        public static string Folder_LOGS
        {
            get
            {
                if (!Directory.Exists(_folder_LOG))
                    Directory.CreateDirectory(_folder_LOG);
                return _folder_LOG;
            }
            set
            {
                _folder_LOG = value;
            }
        }      

        /// <summary>
        /// Uses the same create-on-read pattern as Folder_IN, and like it switches to the temp
        /// location in dev mode.
        /// </summary>
        public static string Folder_RCFILES
        {
            get
            {
                if (!Directory.Exists(_folder_RCF))
                    Directory.CreateDirectory(_folder_RCF);
                return _folder_RCF;
            }
            set
            {
                _folder_RCF = value;
            }
        }

        /// <summary>
        /// This folder and PrintDocumentsFolder are always placed under the base directory,
        /// whatever IsDevMode is.
        /// </summary>
        public static string DeletedFilesFromRCFolder
        {
            get
            {
                if (!Directory.Exists(_deletedFilesFromRCFolder))
                    Directory.CreateDirectory(_deletedFilesFromRCFolder);
                return _deletedFilesFromRCFolder;
            }
            set
            {
                _deletedFilesFromRCFolder = value;
            }
        }

        public static string PrintDocumentsFolder
        {
            get
            {
                if (!Directory.Exists(_printDocumentsFolder))
                    Directory.CreateDirectory(_printDocumentsFolder);
                return _printDocumentsFolder;
            }
            set
            {
                _printDocumentsFolder = value;
            }
        }

        /// <summary>
        /// Only assigns paths and creates no directories; each folder appears on its first read
        /// through its property.
        /// </summary>
        public static void UpdateDirectories()
        {
            // In dev mode the package folders go under the user's temp path, e.g.
            // %TEMP%\SolteTia\IN; otherwise they go next to the executable, e.g. <BaseDirectory>\IN.
            _folder_INC = IsDevMode ? Path.Combine(Path.GetTempPath(), "SolteTia", "IN") : Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "IN");
            _folder_OUT = IsDevMode ? Path.Combine(Path.GetTempPath(), "SolteTia", "OUT") : Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "OUT");
            _folder_TMP = IsDevMode ? Path.Combine(Path.GetTempPath(), "SolteTia", "TEMP") : Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TEMP");
            _folder_EXP = IsDevMode ? Path.Combine(Path.GetTempPath(), "SolteTia", "EXPORT") : Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "EXPORT");
            // The log folder ignores dev mode. It is assigned through the property setter, which
            // only stores the value, so the effect is the same as writing the field.
            Folder_LOGS = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LOGS");
            _folder_RCF = IsDevMode ? Path.Combine(Path.GetTempPath(), "SolteTia", "RCFILES") : Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "RCFILES");
            _deletedFilesFromRCFolder = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "DelFilesFromRK");
            _printDocumentsFolder = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "PrintDocuments");
        }

        private static string _folder_INC;
        private static string _folder_OUT;
        private static string _folder_TMP;
        private static string _folder_EXP;
        private static string _folder_LOG;
        private static string _folder_RCF;
        private static string _deletedFilesFromRCFolder;
        private static string _printDocumentsFolder;

        /// <summary>
        /// Starts as null; the property passes values through unchanged with no validation.
        /// </summary>
        private static string _actualConnStr;

        public static string ActualConnStr
        {
            get { return _actualConnStr; }
            set { _actualConnStr = value; }
        }


        /// <summary>
        /// Stays 30 unless something assigns another value.
        /// </summary>
        public static int AisTimeOutSec { get; set; } = 30;

        /// <summary>
        /// Defaults to false and has no effect on the folder paths.
        /// </summary>
        public static bool IsInDbMasterMode { get; set; } = false;

        /// <summary>
        /// Версия системы для формирования пакетов, передаваемых из АИССЭД в Архив.
        /// </summary>
        public const string SysVersionForPackets = "1.0";

        public const string SK_НеОпределен = "Не определен";

        public const string SK_Утверждающая = "Утверждающая";

        /// <summary>
        /// A fixed count of 100 that callers can use as their default packet size.
        /// </summary>
        public const int DefaultDocPacketSize = 100;
    }
}
