// Stands in for the EDMS client library's COM type EApi.AddPropCollection (a card's additional properties); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class AddPropCollection : List<AddProp>
    {
    }
}
