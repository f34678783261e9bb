/*
 * Spells an int out in Russian words. The absolute value is split into three-digit groups starting
 * from the lowest. Each group is built from the hundreds, tens and units tables, followed by its
 * group name in the form that matches the units part. Groups are prepended so the highest comes
 * first, and a minus prefix is added for negatives.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolteTia.Extensions
{
    public static class IntExtensions
    {
        /// <summary>
        /// Indexed 0 to 19 directly, so each teen is one word. Index 0 is empty and is dropped when
        /// words are joined.
        /// </summary>
        static readonly string[] _units = { "", "один", "два", "три", "четыре", "пять", "шесть", "семь", "восемь", "девять",
            "десять", "одиннадцать", "двенадцать", "тринадцать", "четырнадцать", "пятнадцать", "шестнадцать", "семнадцать", "восемнадцать", "девятнадцать" };
        static readonly string[] _tens = { "", "", "двадцать", "тридцать", "сорок", "пятьдесят", "шестьдесят", "семьдесят", "восемьдесят", "девяносто" };
        static readonly string[] _hundreds = { "", "сто", "двести", "триста", "четыреста", "пятьсот", "шестьсот", "семьсот", "восемьсот", "девятьсот" };

        /// <summary>
        /// Названия групп по три цифры: для 1, для 2-4, для прочих; тысяча - женского рода.
        /// </summary>
        static readonly string[][] _groups =
        {
            new[] { "", "", "" },
            new[] { "тысяча", "тысячи", "тысяч" },
            new[] { "миллион", "миллиона", "миллионов" },
            new[] { "миллиард", "миллиарда", "миллиардов" }
        };

        /// <summary>
        /// Число прописью, например 12 - "двенадцать", 2001 - "две тысячи один".
        /// </summary>
        public static string IntToRuString(this int value)
        {
            if (value == 0) return "ноль";

            var parts = new List<string>();
            // The value is widened to long before Math.Abs so that int.MinValue does not overflow.
            long rest = Math.Abs((long)value);
            for (int group = 0; rest > 0; group++, rest /= 1000)
            {
                int triple = (int)(rest % 1000);
                // Empty groups add no words and no group name. For example, 1000000 skips groups 0
                // and 1 and gives "один миллион".
                if (triple == 0) continue;

                int lastTwo = triple % 100;
                // For 11 to 19 the whole lastTwo indexes _units. So 12000 gives units 12, which is
                // neither 1 nor 2 to 4, and the plural "двенадцать тысяч" follows.
                int units = lastTwo >= 20 ? lastTwo % 10 : lastTwo;
                var words = new List<string> { _hundreds[triple / 100], lastTwo >= 20 ? _tens[lastTwo / 10] : "" };
                // Thousands are feminine. For 2001, group 1 gives "две тысячи" and group 0 gives
                // "один".
                words.Add(group == 1 && units == 1 ? "одна" : group == 1 && units == 2 ? "две" : _units[units]);
                if (group > 0)
                    words.Add(units == 1 ? _groups[group][0] : units >= 2 && units <= 4 ? _groups[group][1] : _groups[group][2]);

                parts.Insert(0, string.Join(" ", words.Where(w => w.Length > 0)));
            }
            return (value < 0 ? "минус " : "") + string.Join(" ", parts);
        }
    }
}
