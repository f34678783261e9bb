/*
 * Logs at Trace level to the NLog logger named SenderLogger. WriteException prefixes the
 * exception's root message with the calling member's name, which the compiler fills in through
 * CallerMemberName.
 */
using NLog;
using System.Runtime.CompilerServices;
using System;
using EdExtensions;

namespace MELVILIA.AIS.Logger
{
	public sealed class SenderLogger
	{
		static SenderLogger()
		{
			_logger = LogManager.GetLogger("SenderLogger");
		}

		static NLog.Logger _logger { get; }

		public static void Init()
		{
			Write("-------------------------------------------------------------------------------", "Init");
			Write("Инициализация...", "Init");
		}

		public static void Write(string message,
			[CallerMemberName] string callerMemberName = "")
		{
			_logger.Trace(message);
		}

		public static void WriteException(Exception ex,
			[CallerMemberName] string callerMemberName = "")
		{
			// The entry is a single line holding only the root message, with no stack trace.
			_logger.Trace(callerMemberName + ": " + ex.GetRootMessage());
		}
	}
}
