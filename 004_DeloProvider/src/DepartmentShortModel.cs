/*
 * Immutable department record holding the ISN, DCode and name; only code in this assembly can
 * create one.
 */
namespace DeloProvider
{
    /// <summary>
    /// Подразделение: ISN, DUE и наименование.
    /// </summary>
    public sealed class DepartmentShortModel
    {
        internal DepartmentShortModel(int isn, string dcode, string name)
        {
            Isn = isn;
            DCode = dcode;
            Name = name;
        }

        public int Isn { get; }
        public string DCode { get; }
        public string Name { get; }
    }
}
