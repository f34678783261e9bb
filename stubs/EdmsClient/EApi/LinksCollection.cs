// Stands in for the EDMS client library's COM type EApi.LinksCollection (a card's links); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class LinksCollection : List<LinkRef>
    {
    }
}
