/*
 * Exception type carrying only a message, passed to the base Exception.
 */
using System;

namespace SolteTia.XPackets
{
    public sealed class XmlVerifierException : Exception
    {
        public XmlVerifierException(string message) : base(message)
        { }
    }
}
