
namespace DeloProvider
{
    /// <summary>
    /// Представляет моделирование структуры файла.
    /// </summary>
    public sealed class FileViewModel
    {
        /// <summary>
        /// Stores the three values unchanged, and none of them is checked for null.
        /// </summary>
        public FileViewModel(string descript, string extension, string pathToFile)
        {
            Descript = descript;
            Extension = extension;
            PathToFile = pathToFile;
        }
        /// <summary>
        /// Описание файла.
        /// </summary>
        public string Descript { get; }
        /// <summary>
        /// Расширение файла (.docx, .pdf и т.д.)
        /// </summary>
        public string Extension { get; }
        /// <summary>
        /// Полный путь файла.
        /// </summary>
        public string PathToFile { get; }
    }
}
