/*
 * Sends text at Trace level to the NLog logger named CommandLogger; Init marks the start of a
 * session with a dashed separator and an initialization message.
 */
using NLog;
using System.Runtime.CompilerServices;
using EdExtensions;

namespace MELVILIA.AIS.Logger
{
	public sealed class CommandLogger
	{
		static CommandLogger()
		{
			_logger = LogManager.GetLogger("CommandLogger");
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
	
	}
}
