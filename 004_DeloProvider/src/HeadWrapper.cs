using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DeloProvider
{
	/// <summary>
	/// Holds one process-wide session; every connect replaces the previous session and its cached
	/// user, cards and version.
	/// </summary>
	public static class HeadWrapper
	{
		private static EApi.Head _headLink;
		private static LoggedUser _activeUser;
		private static CardModel _activeUserMainCard;
		private static List<CardModel> _availableCards;
		private static string _systemVersion;

		/// <summary>
		/// Throws instead of returning null, so callers fail clearly before any connection exists.
		/// </summary>
		public static EApi.Head HeadLink => _headLink ?? throw new NotConnectedException("Не выполнено подключение к БД СЭД.");
		/// <summary>
		/// Reports 0 and null text while disconnected, so reading errors never throws.
		/// </summary>
		public static int ErrorCode => _headLink == null ? 0 : _headLink.ErrCode;
		public static string ErrorText => _headLink == null ? null : _headLink.ErrText;
		public static LoggedUser ActiveUser => _activeUser;
		public static CardModel ActiveUserMainCard => _activeUserMainCard;
		public static IEnumerable<CardModel> AvailableCards => _availableCards;
		public static string SystemVersion => _systemVersion;

		public static bool Connect(bool useOfficeIni, string server, string owner, string user, string pass)
		{
			// Domain login passes no credentials, so the given user and password are ignored.
			if (BrirariaLogic.LoginType == LoginKind.Domain)
			{
				user = null;
				pass = null;
			}
			bool res;
			// производим отключение от предыдущего подключения
			Disconnect();
			// создаём главную компоненту - экземпляр COM-класса
			_headLink = (EApi.Head)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid(@"21BDDC4B-55FE-11D1-B41D-0800099D6A49")));
			// устанавливаем соединение с БД
			if (useOfficeIni)
			{
				res = _headLink.OpenWithParams(user, pass);
			}
			else
			{
				res = _headLink.OpenWithParamsEx(server, owner, user, pass);
			}
			// Refresh cached session data even on failure, so a failed connect clears the previous
			// user and cards.
			UpdateSessionInfo(res);
			return res;
		}

		public static void Disconnect()
		{
			if (_headLink != null)
			{
				// Close before dropping the reference so the old database session is released.
				_headLink.Close();
				_headLink = null;
			}
		}

		public static void UpdateSessionInfo(bool connected)
		{
			_activeUser = !connected
				? null
				: new LoggedUser(_headLink.UserInfo);
			// These helpers run only after a successful open; when disconnected the version resets
			// to "0.0".
			_activeUserMainCard = connected ? BrirariaLogic.GetMainCard() : null;
			_availableCards = connected ? BrirariaLogic.GetAvailableCards() : null;
			_systemVersion = connected ? BrirariaLogic.GetSysVersion() : "0.0";
		}
	}
}
