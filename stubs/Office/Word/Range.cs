// Stand-in for Word's Range (COM automation, Microsoft.Office.Interop.Word): the content of a table cell.
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public class Range
    {
        private readonly W.TableCell _cell;

        internal Range(W.TableCell cell)
        {
            _cell = cell;
        }

        /// <summary>Setting the text replaces the cell's content with one paragraph holding the text in the format of its first run.</summary>
        public string Text
        {
            set
            {
                var paragraph = _cell.Elements<W.Paragraph>().First();
                foreach (var other in _cell.Elements<W.Paragraph>().Skip(1).ToList())
                    other.Remove();
                var format = paragraph.Elements<W.Run>().FirstOrDefault()?.RunProperties?.CloneNode(true);
                paragraph.RemoveAllChildren<W.Run>();
                paragraph.Append(new W.Run(format, new W.Text(value) { Space = SpaceProcessingModeValues.Preserve }));
            }
        }
    }
}
