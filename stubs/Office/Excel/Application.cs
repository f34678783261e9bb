// Stand-in for Excel's Application (COM automation, Microsoft.Office.Interop.Excel), with only the members 009's Excel.cs calls.
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        public int SheetsInNewWorkbook { get; set; } = 1;

        public Workbooks Workbooks { get; }

        public void Quit() => Workbooks.Close();
    }
}
