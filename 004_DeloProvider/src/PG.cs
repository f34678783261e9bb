using System;
using ADODB;

namespace DeloProvider
{
	/// <summary>
	/// Статический класс, содержащий вспомогательные (утилитные) методы для работы со свойствами объектов .NET и стандартными типами данных ADODB.
	/// </summary>
	internal static class PG
	{
		/// <summary>
		/// Возвращает ADODB-параметр в зависимости от типа свойства объекта передаваемого в качестве входного параметра в хранимую процедуру.
		/// Внимание! Не требуется обрезать значения строковых свойств объектов - строка, длиннее maxLen,
		/// усекается автоматически до maxLen символов.
		/// </summary>
		internal static Parameter Get<T>(Command cmd, string paramName, DataTypeEnum dataType, int maxLen, T prop, ParameterDirectionEnum direction = ParameterDirectionEnum.adParamInput)
		{
			// Strings are cut to maxLen here, so callers need not trim them before building a
			// parameter.
			return (cmd.CreateParameter(paramName, dataType, direction, maxLen, FormatValue(prop, maxLen)));
		}

		/// <summary>
		/// Возвращает ADODB-параметр в зависимости от типа свойства объекта передаваемого в качестве входного параметра в хранимую процедуру.
		/// Внимание! Не требуется обрезать значения строковых свойств объектов - строка, длиннее maxLen,
		/// усекается автоматически до maxLen символов.
		/// </summary>
		internal static Parameter Get<T>(Command cmd, string paramName, DataTypeEnum dataType, int maxLen, T prop, string dateTimeMask, ParameterDirectionEnum direction = ParameterDirectionEnum.adParamInput)
		{
			return (cmd.CreateParameter(paramName, dataType, direction, maxLen, FormatValue(prop, maxLen, dateTimeMask)));
		}

		/// <summary>
		/// Форматирует одиночное значений свойства для установки в данный момент. 
		/// </summary>
		/// <param name="prop">Свойство для форматирования.</param>
		/// <param name="maxLen">Максимальный размер, если значение - строка для установки.</param>
		/// <param name="dateTimeMask">Маска, если значение - дата-время для установки.</param>
		/// <remarks>
		/// Строка, длиннее maxLen, усекается до maxLen символов.
		/// </remarks>
		/// <returns>Отформатированное свойство.</returns>
		public static object FormatValue(object prop, int maxLen = 0, string dateTimeMask = null)
		{
			if (prop == null)
			{
				// Null becomes DBNull so the stored procedure receives SQL NULL.
				return (DBNull.Value);
			}
			switch (prop)
			{
				case string str:
					// A maxLen of 0 means no limit; e.g. "abcdef" with maxLen 4 becomes "abcd".
					if (maxLen != 0)
					{
						if (str.Length > maxLen)
						{
							prop = str.Substring(0, maxLen);
						}
					}
					break;
				case DateTime dt:
					// Without a mask the DateTime passes through unformatted.
					if (!string.IsNullOrWhiteSpace(dateTimeMask))
					{
						// A default DateTime is sent as NULL rather than as a formatted minimum
						// date.
						prop = (dt == default) ? DBNull.Value : (object)dt.ToString(dateTimeMask);
					}
					break;
			}
			return (prop);
		}
	}
}
