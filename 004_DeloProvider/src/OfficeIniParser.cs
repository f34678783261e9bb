/*
 * Reads an office ini file line by line and fills a ParsedOfficeIni by key prefix. Lines matching
 * no key are skipped, so their properties keep defaults (null, zero enum, false), and a repeated
 * key overwrites earlier values.
 */
using EdExtensions;
using System;
using System.IO;
using System.Text;

namespace DeloProvider
{
	internal static class OfficeIniParser
	{
		#region Parser

		public static ParsedOfficeIni Parse(string path)
		{
			var parsed = new ParsedOfficeIni();

			var lines = File.ReadAllLines(path, Encoding.Default);

			foreach (var line in lines)
			{
				if (line.StartsWithIgnoreCase("ServerName"))
				{
					// parts[1] is the untrimmed text between the first and second '='.
					var parts = line.Split('=');
					parsed.ServerName = parts[1];
					continue;
				}

				if (line.StartsWithIgnoreCase("Owner"))
				{
					var parts = line.Split('=');
					parsed.Owner = parts[1];
					continue;
				}

				if (line.StartsWithIgnoreCase("DBMSType"))
				{
					var parts = line.Split('=');
					int dbmsType = Convert.ToInt32(parts[1]);
					// In an unchecked context the byte cast keeps only the low eight bits, so 258
					// becomes kind 2.
					parsed.DBMSType = (DatabaseKind)(byte)dbmsType;
					continue;
				}

				if (line.StartsWithIgnoreCase("LoggingType"))
				{
					var parts = line.Split('=');
					string loggingType = parts[1];
					// Only v8Hex selects Classic; any other value, empty included, gives Domain.
					parsed.LoggingType = loggingType.EqualsIgnoreCase("v8Hex") ? LoginKind.Classic : LoginKind.Domain;
					continue;
				}

				if (line.StartsWithIgnoreCase("LogId"))
				{
					var parts = line.Split('=');
					// Only whether a non-empty value exists is kept, not the id itself.
					parsed.PredefinedUser = !string.IsNullOrEmpty(parts[1]);
					continue;
				}

				if (line.StartsWithIgnoreCase("LogPassword"))
				{
					var parts = line.Split('=');
					parsed.PredefinedPass = !string.IsNullOrEmpty(parts[1]);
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
