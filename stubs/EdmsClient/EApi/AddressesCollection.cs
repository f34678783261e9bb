// Stands in for the EDMS client library's COM type EApi.AddressesCollection (a card's addressees); a plain class created with new, there is no COM here.
using System.Collections.Generic;

namespace EApi
{
    public class AddressesCollection : List<Addr>
    {
    }
}
