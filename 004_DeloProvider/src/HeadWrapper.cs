/*
 * Keeps one process-wide database link with cached session data. Connect closes any earlier link
 * and opens a new one, either from the office ini settings or from an explicit server and owner.
 * UpdateSessionInfo then fills the user, main card, available cards and version, while HeadLink
 * exposes the live link.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DeloProvider
{
	public static class HeadWrapper
	{
		private static EApi.Head _headLink;
		private static LoggedUser _activeUser;
		private static CardModel _activeUserMainCard;
		private static List<CardModel> _availableCards;
		private static string _systemVersion;

		/// <summary>
		/// Throws NotConnectedException before Connect and after Disconnect.
		/// </summary>
		public static EApi.Head HeadLink => _headLink ?? throw new NotConnectedException("Не выполнено подключение к БД СЭД.");
		public static int ErrorCode => _headLink == null ? 0 : _headLink.ErrCode;
		public static string ErrorText => _headLink == null ? null : _headLink.ErrText;
		public static LoggedUser ActiveUser => _activeUser;
		public static CardModel ActiveUserMainCard => _activeUserMainCard;
		public static IEnumerable<CardModel> AvailableCards => _availableCards;
		public static string SystemVersion => _systemVersion;

		public static bool Connect(bool useOfficeIni, string server, string owner, string user, string pass)
		{
			// Domain login passes null credentials, so the given user and password are ignored.
			if (EosLogic.LoginType == LoginKind.Domain)
			{
				user = null;
				pass = null;
			}
			bool res;
			// производим отключение от предыдущего подключения
			Disconnect();
			// создаём главную компоненту
			_headLink = new EApi.Head();
			// устанавливаем соединение с БД
			if (useOfficeIni)
			{
				res = _headLink.OpenWithParams(user, pass);
			}
			else
			{
				res = _headLink.OpenWithParamsEx(server, owner, user, pass);
			}
			UpdateSessionInfo(res);
			return res;
		}

		/// <summary>
		/// Compares SystemVersion with version part by part as numbers, so "9.5" is below "15.3".
		/// </summary>
		public static int CompareSystemVersion(string version)
		{
			string[] a = SystemVersion.Split('.'), b = version.Split('.');
			for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
			{
				// Missing parts count as 0, so 10.2 equals 10.2.0; a non-numeric part makes
				// Convert.ToInt32 throw FormatException.
				int x = i < a.Length ? Convert.ToInt32(a[i]) : 0, y = i < b.Length ? Convert.ToInt32(b[i]) : 0;
				if (x != y)
					return x.CompareTo(y);
			}
			return 0;
		}

		public static void Disconnect()
		{
			if (_headLink != null)
			{
				_headLink.Close();
				_headLink = null;
			}
		}

		public static void UpdateSessionInfo(bool connected)
		{
			// With connected true this reads _headLink, so it must be set first; a failed open
			// yields version 0.0 and null for the rest.
			_activeUser = !connected
				? null
				: new LoggedUser(_headLink.UserInfo);
			_activeUserMainCard = connected ? EosLogic.GetMainCard() : null;
			_availableCards = connected ? EosLogic.GetAvailableCards() : null;
			_systemVersion = connected ? EosLogic.GetSysVersion() : "0.0";
		}
	}
}
