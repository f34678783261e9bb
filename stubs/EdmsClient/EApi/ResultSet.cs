// Stands in for the EDMS client library's COM type EApi.ResultSet (the rows a criterion selects, and raw SQL as a recordset); a plain class created with new, there is no COM here.
// A "Table" criterion with Rc.ISN selects that card; a "Vocabulary" criterion selects the entries of the
// vocabulary it names. There is no picking window here: Select "One" gives every entry and the caller takes the first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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
        }

        public object GetRecordset(string sql) => new ADODB.Recordset(Head.Query(sql));

        /// <summary>Enumerates the selected entries as rows (ISN, DCode, NAME, ISNODE).</summary>
        public IEnumerator GetEnumerator() => _items.Select(item => (object)new ResultRow((dynamic)item)).GetEnumerator();
    }
}
