using System;

namespace DeloProvider
{
    /// <summary>
    /// Digital signature attached to a file, which in turn belongs to a record.
    /// </summary>
    public sealed class EdEds
        : EApiBase
    {
        #region Ctor

        /// <summary>
        /// Both parent isns are needed to locate the signature when it is unloaded.
        /// </summary>
        internal EdEds(int isn, int parentRcIsn, int parentFileIsn) : base(isn)
        {
            ParentRcIsn = parentRcIsn;
            ParentFileIsn = parentFileIsn;
        }

        #endregion

        public int ParentRcIsn { get; }

        public int ParentFileIsn { get; }

        public string Certificate_Owner { get; internal set; }

        public DateTime? SignDate { get; internal set; }

        public EdSignKind SignKind { get; internal set; }

        #region Methods

        /// <summary>
        /// Выгрузка в файл.
        /// </summary>
        /// <param name="filePath">Путь к файлу, без расширения, с расширением указывать не нужно, оно присвоится автоматически, в зависимости от содержимого.</param>
        /// <param name="success">Для получения результата выполнения операции.</param>
        public void SaveToFile(string filePath, out bool success)
        {
            // The extension is chosen by the unload from the content, so filePath is passed
            // without one.
            EosLogic.UnloadEds(ParentRcIsn, ParentFileIsn, Isn, filePath, out success);
        }

        #endregion
    }
} // namespace
