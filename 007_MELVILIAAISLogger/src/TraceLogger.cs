/*
 * Logs at Trace level to the NLog logger named TraceLogger: plain messages, one-line exception
 * entries tagged with the calling member, and record headers. Both header methods call
 * WriteHeaderForNewRecord first, so each record begins with a blank entry and a dashed separator.
 * A line with the system version and the user's login and name follows.
 */
using NLog;
using System.Runtime.CompilerServices;
using System;
using EdExtensions;

namespace MELVILIA.AIS.Logger
{
	public sealed class TraceLogger
	{
		static TraceLogger()
		{
			_logger = LogManager.GetLogger("TraceLogger");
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

		public static void WriteException(Exception ex,
			[CallerMemberName] string callerMemberName = "")
		{
			_logger.Trace(callerMemberName + ": " + ex.GetRootMessage());
		}
		public static void WriteHeaderForNewRecord()
		{
			// A message that is only a line break, leaving an empty gap ahead of the separator.
			Write("\r\n");
			Write("----------------------------------------------------------------------------------------------------");
		}

		public static void WriteHeaderForInnInvCreate(string userLogin, string userFio, string sysVersion, int deloListCount)
		{
			WriteHeaderForNewRecord();

			Write("Версия ИПО_АИС: " + sysVersion + ", пользователь: " + userLogin + " / " + userFio);
			Write(string.Format("Параметры формирования вн. описи: выделено дел {0}", deloListCount));
		}

		public static void WriteHeaderForInnInvDeleteRestore(string userLogin, string userFio, string sysVersion)
		{
			WriteHeaderForNewRecord();

			Write("Версия ИПО_АИС: " + sysVersion + ", пользователь: " + userLogin + " / " + userFio);
			Write("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
		}
	}
}
