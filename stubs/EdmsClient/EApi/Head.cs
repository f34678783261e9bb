// Stands in for the EDMS client library's COM type EApi.Head (the session object: open, close, queries, stored procedures); a plain class created with new, there is no COM here.
using System;

namespace EApi
{
    public class Head : BaseObject
    {
        public User UserInfo { get; set; }

        public bool OpenWithParams(string user, string password) => throw new NotImplementedException();

        public bool OpenWithParamsEx(string server, string owner, string user, string password) => throw new NotImplementedException();

        public void Close() => UserInfo = null;

        public ResultSet GetResultSet() => new ResultSet(this);

        public Criterion GetCriterion(string kind) => new Criterion(kind);

        public ADODB.Command GetProc(string name) => new ADODB.Command(name);

        public void ExecuteProc(ADODB.Command cmd) => throw new NotImplementedException();
    }
}
