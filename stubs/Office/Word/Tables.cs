// Stand-in for Word's Tables collection (COM automation, Microsoft.Office.Interop.Word): the tables of a document's body, numbered from 1.
using System.Linq;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public class Tables
    {
        private readonly W.Body _body;
        private readonly Selection _selection;

        internal Tables(W.Body body, Selection selection)
        {
            _body = body;
            _selection = selection;
        }

        public Table this[int Index] => new Table(_body.Elements<W.Table>().ElementAt(Index - 1), _selection);
    }
}
