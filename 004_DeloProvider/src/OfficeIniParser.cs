using EdExtensions;
using System;
using System.IO;
using System.Text;

namespace DeloProvider
{
	internal static class OfficeIniParser
	{
		#region Parser

		public static ParsedOfficeIni Parse(string p)
		{
			var parsed = new ParsedOfficeIni();

			// The file is read with the system ANSI code page, so values containing non-Latin
			// characters depend on the machine's locale.
			var lines = File.ReadAllLines(p, Encoding.Default);

			foreach (var l in lines)
			{
				// Keys are matched by prefix and case-insensitively, so the order of checks
				// matters: a longer key sharing a prefix with an earlier one would be caught by
				// the earlier branch.
				if (l.StartsWithIgnoreCase("ServerName"))
				{
					// Only the text between the first and second '=' is kept; a line without '='
					// throws IndexOutOfRangeException.
					var a = l.Split('=');
					parsed.ServerName = a[1];
					continue;
				}

				if (l.StartsWithIgnoreCase("Owner"))
				{
					var a = l.Split('=');
					parsed.Owner = a[1];
					continue;
				}

				if (l.StartsWithIgnoreCase("DBMSType"))
				{
					var a = l.Split('=');
					int b = Convert.ToInt32(a[1]);
					// The number is truncated to a byte before the cast, so 257 becomes kind 1.
					parsed.DBMSType = (DatabaseKind)(byte)b;
					continue;
				}

				if (l.StartsWithIgnoreCase("LoggingType"))
				{
					var a = l.Split('=');
					string b = a[1];
					// Any value other than "v8Hex", including an empty one, means domain login.
					parsed.LoggingType = b.EqualsIgnoreCase("v8Hex") ? LoginKind.Classic : LoginKind.Domain;
					continue;
				}

				if (l.StartsWithIgnoreCase("LogId"))
				{
					var a = l.Split('=');
					// Only whether a user is preset is recorded; the value itself is not stored.
					parsed.PredefinedUser = !string.IsNullOrEmpty(a[1]);
					continue;
				}

				if (l.StartsWithIgnoreCase("LogPassword"))
				{
					var a = l.Split('=');
					parsed.PredefinedPass = !string.IsNullOrEmpty(a[1]);
					continue;
				}
			}

			return parsed;
		}

		#endregion
	}

	internal sealed class ParsedOfficeIni
	{
		internal ParsedOfficeIni()
		{
		}

		public string ServerName { get; internal set; }
		public string Owner { get; internal set; }
		public DatabaseKind DBMSType { get; internal set; }
		public LoginKind LoggingType { get; internal set; }
		public bool PredefinedUser { get; internal set; }
		public bool PredefinedPass { get; internal set; }
	}
}
