// Stand-in for Word's Table (COM automation, Microsoft.Office.Interop.Word): a table element of an Open XML document.
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public class Table
    {
        private readonly W.Table _table;
        private readonly Selection _selection;

        internal Table(W.Table table, Selection selection)
        {
            _table = table;
            _selection = selection;
        }

        /// <summary>The cell at a row and column, both from 1.</summary>
        public Cell Cell(int Row, int Column) =>
            new Cell(_table.Elements<W.TableRow>().ElementAt(Row - 1).Elements<W.TableCell>().ElementAt(Column - 1));

        public void Select() => _selection.Select(_table);
    }
}
