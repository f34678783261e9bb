using System;
using System.Collections.Generic;
using System.IO;

namespace DeloProvider
{
    /// <summary>
    /// Attached file of a record; its signatures are held in _EDSes.
    /// </summary>
    public sealed class EdFile
        : EApiBase
    {
        #region Ctor

        internal EdFile(int isn, int parentRcIsn) : base(isn)
        {
            ParentRcIsn = parentRcIsn;
        }

        #endregion

        public int ParentRcIsn { get; }

        public string Name { get; internal set; }

        public string Descript { get; internal set; }

        public DateTime Date_CR { get; internal set; }

        internal List<EdEds> _EDSes = new List<EdEds>();
        /// <summary>
        /// Callers get a read-only view, so only this assembly can add signatures.
        /// </summary>
        public IReadOnlyList<EdEds> EDSes => _EDSes.AsReadOnly();

        #region Methods

        /// <summary>
        /// Существует ли содержимое файла.
        /// </summary>
        /// <returns></returns>
        public bool ContentExists()
        {
            return EosLogic.FileContentExists(this);
        }

        /// <summary>
        /// Выгрузка файла в переданную папку.
        /// </summary>
        /// <param name="dir">Папка.</param>
        public void SaveToFile(string dir)
        {
            EosLogic.UnloadFile(this, dir);
        }

        /// <summary>
        /// Выгрузка файла в системную ВременнуюПапку приложения/процесса.
        /// </summary>
        /// <returns>Путь к файлу. Если операция не удалась - null.</returns>
        public string SaveToFile()
        {
            // A fresh GUID subfolder under the temp path keeps each export separate, so the single
            // file inside can be found.
            string TmpFileDir = Path.Combine(Path.GetTempPath(), "DP", Guid.NewGuid().ToString());
            bool noAccess;
            EosLogic.UnloadFile(this, TmpFileDir, out noAccess);
            if (noAccess) {
                return null;
            }

            // Assumes the unload wrote at least one file; the first file in the folder is
            // returned.
            return Directory.GetFiles(TmpFileDir)[0];
        }

        #endregion
    }
} // namespace
