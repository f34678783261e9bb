// Stands in for the EDMS client library's COM type EApi.CorrespCollection (a card's correspondents); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class CorrespCollection : List<Correspondent>
    {
    }
}
