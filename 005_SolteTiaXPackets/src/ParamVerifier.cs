/*
 * Checks builder arguments against length, digit and emptiness rules and reports each violation as
 * a warning dialog rather than an exception. Every check builds a message with the parameter name
 * and offending value and hands it to ShowWarning, which prefixes the target name given to the
 * constructor. One verifier instance therefore serves one builder. Because nothing is thrown,
 * callers continue with the value as given after the warning.
 */
using System;
using System.Collections;
using System.Linq;
using SolteTia.CommonUI;

namespace SolteTia.XPackets
{
    public sealed class ParamVerifier
    {
        private readonly string _targetName;
        private readonly char[] _numerics = new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        public ParamVerifier(string targetName)
        {
            _targetName = targetName;
        }

        #region str
        public void Check_Str_MaxLength(string paramName, string value, int maxLength)
        {
            // A null value is skipped: the lifted comparison on a null length is false, so only
            // non-null strings longer than maxLength warn.
            if (value?.Length > maxLength)
                ShowWarning($"Длина значения '{paramName}' ({value.Length}) больше чем {maxLength}.");
        }

        public void Check_Str_IsNumeric(string paramName, string value)
        {
            // Only the digits 0 to 9 count; an empty string passes because Any finds nothing.
            if (value.ToArray().Any(x => !_numerics.Contains(x)))
                ShowWarning($"Значение '{paramName}' ({value}) может содержать только цифры.");
        }
        #endregion

        #region int
        public void Check_Int_MaxNumCount(string paramName, int value, int maxNumbers)
        {
            // Counts characters of the decimal text, so a minus sign counts too: -1234 has five
            // characters.
            if (value.ToString().Length > maxNumbers)
                ShowWarning($"Количество цифр '{paramName}' ({value.ToString().Length}) больше чем {maxNumbers}.");
        }

        /// <summary>
        /// currentDocProps.FileVersion - потому как uint
        /// </summary>
        public void Check_Int_MaxNumCount(string paramName, uint value, int maxNumbers)
        {
            if (value.ToString().Length > maxNumbers)
                ShowWarning($"Количество цифр '{paramName}' ({value.ToString().Length}) больше чем {maxNumbers}.");

        }
        #endregion

       public void Check_Str_RangeLength(string paramName, string value, int minLength, int maxLength)
        {
            // Both bounds are inclusive: with 1 and 300, lengths 1 through 300 pass, while 0 or
            // 301 warn.
            if (value.Length < minLength || value.Length > maxLength)
                ShowWarning($"Длина значения '{paramName}' ({value.Length}) вне диапазона от {minLength} до {maxLength}.");
        }


        public void Check_Int_MinNumbers(string paramName, int value, int minLength)
        {
            if (value.ToString().Length < minLength)
                ShowWarning($"Количество цифр '{paramName}' ({value.ToString().Length}) меньше чем {minLength}.");
        }


        public void Check_List_HasItems(string paramName, IList value)
        {
            // Same lifting as for strings: a null list compares as false and raises no warning;
            // only a list with zero items does.
            if (value?.Count < 1)
                ShowWarning($"Список '{paramName}' не содержит элементов.");
        }
        public void Check_Int_MinValue(string paramName, int value, int minValue)
        {
            if (value < minValue)
                ShowWarning($"Значение '{paramName}' ({value}) меньше чем {minValue}.");
        }

        public void Check_Int_MinValue(string paramName, long value, int minValue)
        {
            if (value < minValue)
                ShowWarning($"Значение '{paramName}' ({value}) меньше чем {minValue}.");
        }

        public void Check_Str_EqualLength(string paramName, string value, int length)
        {
            if (value.Length != length)
                ShowWarning($"Количество символов '{paramName}' ({value}) не равно {length}.");
        }

        /// <summary>
        /// Проверяет является ли строка Guid
        /// </summary>
        public void IsProperGuid(string paramName, string value)
        {
            System.Guid guidVal;
            // TryParse accepts the standard textual Guid forms and returns false for null, so a
            // null value warns.
            if (!System.Guid.TryParse(value, out guidVal))
                ShowWarning($"Значение '{paramName}' не является Guid.");
        }


        public void Check_IsNullOrEmpty(string paramName, string value)
        {
            if (string.IsNullOrEmpty(value))
                ShowWarning($"Значение '{paramName}' не должно быть пустым.");
        }


        private void ShowWarning(string msg)
        {
            // All messages go through this one call, with the builder name in brackets and a fixed
            // caption.
            DialogFactory.ShowWarning($"[{_targetName}] {msg}.", "Предупреждение");
        }
    }
}
