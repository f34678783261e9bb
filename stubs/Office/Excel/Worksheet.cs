// Stand-in for Excel's Worksheet (COM automation, Microsoft.Office.Interop.Excel): a named sheet and its cells.
namespace Microsoft.Office.Interop.Excel
{
    public class Worksheet
    {
        internal Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public Range Cells { get; } = new Range();
    }
}
