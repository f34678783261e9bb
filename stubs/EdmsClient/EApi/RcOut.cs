// Stands in for the EDMS client library's COM type EApi.RcOut (an outgoing card, with its signers); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class RcOut : Rc
    {
        public List<Signs> Personsigns { get; } = new List<Signs>();
    }
}
