/*
 * Immutable department record created inside this assembly. highIsn becomes the nullable
 * ParentIsn, classifName becomes Name, and CardFlag keeps the raw string it was given.
 */
namespace DeloProvider
{
    /// <summary>
    /// Подразделение с родителем и признаком картотеки (CARD_FLAG).
    /// </summary>
    public sealed class DepartmentShortModelCustom
    {
        internal DepartmentShortModelCustom(int isn, int? highIsn, string cardFlag, string classifName, string dCode)
        {
            Isn = isn;
            ParentIsn = highIsn;
            CardFlag = cardFlag;
            Name = classifName;
            DCode = dCode;
        }

        public int Isn { get; }
        public int? ParentIsn { get; }
        public string CardFlag { get; }
        public string Name { get; }
        public string DCode { get; }
    }
}
