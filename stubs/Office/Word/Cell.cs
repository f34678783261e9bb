// Stand-in for Word's Cell (COM automation, Microsoft.Office.Interop.Word): one table cell and its Range.
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public class Cell
    {
        internal Cell(W.TableCell cell)
        {
            Range = new Range(cell);
        }

        public Range Range { get; }
    }
}
