/*
 * Logs at Trace level to the NLog logger named InnInvLogger: plain messages, exceptions tagged
 * with the calling member, and record headers. Both header methods start with
 * WriteHeaderForNewRecord. They then add a line with the system version and user, followed either
 * by the count passed as deloListCount or by a line of plus signs.
 */
using NLog;
using System.Runtime.CompilerServices;
using System;
using EdExtensions;

namespace MELVILIA.AIS.Logger
{
	public sealed class InnInvLogger
	{
		static InnInvLogger()
		{
			_logger = LogManager.GetLogger("InnInvLogger");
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

		public static void PushException(Exception ex,
			[CallerMemberName] string callerMemberName = "")
		{
			// A null exception is rejected before anything is logged.
			if (ex == null) throw new ArgumentNullException();

			// A single Trace entry made of a line break, the caller's name and a colon, the root
			// message, then the stack trace, each on its own line.
			_logger.Trace(
				"\r\n" +
				callerMemberName + ":" + "\r\n" +
				ex.GetRootMessage() + "\r\n" +
				ex.StackTrace);
		}

		public static void WriteHeaderForNewRecord()
		{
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
