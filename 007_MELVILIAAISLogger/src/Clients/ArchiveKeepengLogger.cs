/*
 * Sends text at Trace level to the NLog logger named ArchiveKeepengLogger, which the static
 * constructor fetches once.
 */
using NLog;
using System.Runtime.CompilerServices;
using EdExtensions;

namespace MELVILIA.AIS.Logger.Clients
{
	public sealed class ArchiveKeepengLogger
	{
		static ArchiveKeepengLogger()
		{
			_logger = LogManager.GetLogger("ArchiveKeepengLogger");
		}

		static NLog.Logger _logger { get; }

		/// <summary>
		/// Has no body, yet calling it forces the static constructor to run and the logger to be
		/// fetched.
		/// </summary>
		public static void Init()
		{
		}

		public static void Write(string message)
		{
			_logger.Trace(message);
		}

		public static void WriteHeaderForNewRecord()
		{
			Write("\r\n");
			Write("----------------------------------------------------------------------------------------------------");
		}

	}
}
