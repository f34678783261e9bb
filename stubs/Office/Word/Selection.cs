// Stand-in for Word's Selection (COM automation, Microsoft.Office.Interop.Word): the selected table or the insertion
// point (a paragraph and a place among its children), with the copy and paste the callers do.
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public class Selection
    {
        private OpenXmlElement _selected;
        private OpenXmlElement _clipboard;
        private W.Paragraph _paragraph;
        private int _place;

        internal void Select(OpenXmlElement element)
        {
            _selected = element;
            _paragraph = null;
        }

        public void Copy() => _clipboard = _selected.CloneNode(true);

        /// <summary>Moves the insertion point to the start of the Count-th paragraph below the selection (a paragraph is taken as one line).</summary>
        public void MoveDown(WdUnits Unit, int Count)
        {
            OpenXmlElement from = (OpenXmlElement)_paragraph ?? _selected;
            _paragraph = from.ElementsAfter().OfType<W.Paragraph>().Skip(Count - 1).First();
            _place = _paragraph.ParagraphProperties == null ? 0 : 1;
            _selected = null;
        }

        public void InsertBreak(WdBreakType Type)
        {
            _paragraph.InsertAt(new W.Run(new W.Break()), _place++);
        }

        /// <summary>Pastes the copied table at the insertion point: the paragraph is split there and the table goes between its parts.</summary>
        public void PasteAndFormat(WdRecoveryType Type)
        {
            var rest = _paragraph.ChildElements.Skip(_place).ToList();
            rest.ForEach(e => e.Remove());
            var after = new W.Paragraph(rest);
            _paragraph.InsertAfterSelf(after);
            _paragraph.InsertAfterSelf(_clipboard.CloneNode(true));
            _paragraph = after;
            _place = 0;
        }
    }
}
