// Stand-in for Word's Documents collection (COM automation, Microsoft.Office.Interop.Word): the open documents of an Application.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public class Documents
    {
        private readonly List<Document> _open = new List<Document>();
        private readonly Selection _selection;

        internal Documents(Selection selection)
        {
            _selection = selection;
        }

        /// <summary>Opens a Word (Open XML) document or template; changes stay in memory, the file is left as it is.</summary>
        public Document Open(object FileName)
        {
            var document = new Document(this, _selection, (string)FileName);
            _open.Add(document);
            return document;
        }

        internal void Remove(Document document) => _open.Remove(document);

        internal void Close()
        {
            foreach (var document in _open.ToArray())
                document.Close();
        }
    }
}
