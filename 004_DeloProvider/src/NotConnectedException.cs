/*
 * Exception that HeadWrapper.HeadLink throws while no database link exists.
 */
using System;

namespace DeloProvider
{
	public sealed class NotConnectedException : Exception
	{
		public NotConnectedException(string message) : base(message) { }
	}
}
