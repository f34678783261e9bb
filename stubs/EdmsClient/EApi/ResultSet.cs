// Stands in for the EDMS client library's COM type EApi.ResultSet (the rows a criterion selects, and raw SQL as a recordset); a plain class created with new, there is no COM here.
using System;
using System.Collections;
using System.Collections.Generic;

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

        public void Fill() => throw new NotImplementedException();

        public object GetRecordset(string sql) => throw new NotImplementedException();

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}
