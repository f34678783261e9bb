// Stand-in for a defined name of Excel (COM automation, Microsoft.Office.Interop.Excel): the Name that Workbook.Names hands out.
namespace Microsoft.Office.Interop.Excel
{
    internal class WorkbookName : Name
    {
        internal WorkbookName(string name)
        {
            _Default = name;
        }

        public string _Default { get; }
    }
}
