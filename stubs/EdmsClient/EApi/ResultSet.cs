// Stands in for the EDMS client library's COM type EApi.ResultSet (the rows a criterion selects, and raw SQL as a recordset); a plain class created with new, there is no COM here.
// A "Table" criterion with Rc.ISN selects that card; a "Vocabulary" criterion selects the entries of the
// vocabulary it names, kept when the field SearchValue names (SearchVocabularyValue: NAME, NOTE, ...) compares with
// its value as SearchMode says (Like: contains, Begin: starts with, Equal; case ignored). There is no picking
// window here: Select "One" gives every entry and the caller takes the first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EApi
{
    public class ResultSet : BaseObject, IEnumerable
    {
        private readonly List<object> _items = new List<object>();

        public ResultSet(Head head) => Head = head;

        public Head Head { get; }
        public dynamic Source { get; set; }
        public int Count => _items.Count;
        public dynamic this[int index] => _items[index];

        public void Fill()
        {
            _items.Clear();
            Criterion criterion = Source;
            if (criterion.Kind != "Vocabulary")
            {
                if (criterion.Parameters.TryGetValue("Rc.ISN", out object isn) && RcLoader.Load(Head, Convert.ToInt32(isn)) is Rc rc)
                    _items.Add(rc);
                return;
            }
            _items.AddRange(RcLoader.Vocabulary(Head, criterion.Vocabulary, criterion.Deleted == "No", criterion.ItemType, null, criterion.Base));
            foreach (var search in criterion.SearchValue)
                _items.RemoveAll(item => !Matches(item.GetType().GetProperty(search.Key, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)?.GetValue(item) as string,
                    criterion.SearchMode, search.Value));
        }

        private static bool Matches(string field, string mode, string value)
        {
            switch (mode)
            {
                case "Like": return field?.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
                case "Begin": return field?.StartsWith(value, StringComparison.OrdinalIgnoreCase) == true;
                case "Equal": return string.Equals(field, value, StringComparison.OrdinalIgnoreCase);
                default: throw new NotSupportedException($"Режим поиска {mode} не поддерживается.");
            }
        }

        public object GetRecordset(string sql) => new ADODB.Recordset(Head.Query(sql));

        /// <summary>Enumerates the selected entries as rows (ISN, DCode, NAME, ISNODE).</summary>
        public IEnumerator GetEnumerator() => _items.Select(item => (object)new ResultRow((dynamic)item)).GetEnumerator();
    }
}
