/*
 * Logs at Trace level to the NLog logger named PsoLogger. PushInfo also copies each message into a
 * caller-supplied list, so the same lines can be shown in a report as well as logged.
 */
using System.Collections.Generic;
using NLog;
using System.Runtime.CompilerServices;
using System;
using EdExtensions;

namespace MELVILIA.AIS.Logger
{
	public sealed class PsoLogger
	{
		static PsoLogger()
		{
			_logger = LogManager.GetLogger("PsoLogger");
		}

		static NLog.Logger _logger { get; }

		public static void Init()
		{
			Write("-------------------------------------------------------------------------------");
			Write("Инициализация...");
		}

		public static void Write(string message)
		{
			_logger.Trace(message);
		}

		public static void PushInfo(string message, 
			ref List<string> reportItems)
		{
			_logger.Trace(message);
			// The message is already logged by this point, so a null list throws
			// NullReferenceException only after the log entry exists.
			reportItems.Add(message);
		}

		public static void PushException(Exception ex,
			[CallerMemberName] string callerMemberName = "")
		{
			if (ex == null) throw new ArgumentNullException();

			_logger.Trace(
				"\r\n" +
				callerMemberName + ":" + "\r\n" +
				ex.GetRootMessage() + "\r\n" +
				ex.StackTrace);
		}
	}
}
