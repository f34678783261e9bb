/*
 * Sealed exception that carries only a caller-supplied message.
 */
using System;
namespace MELVILIA.AIS.EosDelo
{
    public sealed class SedClientDbMismatchVersion : Exception
    {
        public SedClientDbMismatchVersion(string msg) :
            base(msg) { }
    }
}
