/*
 * Converts free-text storage notes into a StoreAttributeKind plus a storage time, and maps each
 * kind's description to the kind. The static constructor fills a description-to-kind dictionary
 * once, and GetCaptions and GetByCaption read it. TryParse checks keyword substrings first and
 * otherwise falls back to the first run of digits, which TryGetStorageTime pulls out with the
 * shared regex.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EdExtensions;
using SolteTia.Enums;

namespace SolteTia.Extensions
{
    public static class StoreAttributeKindConverter
    {
        static Dictionary<string, StoreAttributeKind> _storeKinds = null;

        /// <summary>
        /// Matches one to nine consecutive digits, so a longer run is read as its first nine digits
        /// and the parsed number always fits in an int.
        /// </summary>
        static Regex _numberRegex = new Regex("\\d{1,9}"); 

        static StoreAttributeKindConverter() { InitDictionary(); }

        private static void InitDictionary()
        {
            // Add throws if two kinds share a description, which would make the type initializer
            // fail.
            if (_storeKinds == null)
            {
                _storeKinds = new Dictionary<string, StoreAttributeKind>();

                var values = Enum.GetValues(typeof(StoreAttributeKind));
                foreach (StoreAttributeKind value in values)
                    _storeKinds.Add(value.GetDescription(), value);
            }
        }

        public static string[] GetCaptions()
        {
            return _storeKinds.Keys.ToArray();
        }

        public static StoreAttributeKind GetByCaption(string caption)
        {
            // The indexer matches captions case-sensitively and throws KeyNotFoundException for an
            // unknown caption.
            return _storeKinds[caption];
        }

        public static bool TryParse(string deloStorageString, out StoreAttributeKind? storeAttribute, out int? storeTime)
        {
            storeAttribute = null;
            storeTime      = null;
            // For null or empty input both outputs stay null.
            if (String.IsNullOrEmpty(deloStorageString))
                return false;

            try
            {
                //проверяю, есть ли пост или пх (тогда время 0 "постоянное")
                if (deloStorageString.ToLower().Contains("пост") || deloStorageString.ToLower().Contains("пх"))
                {
                    // The permanent keywords are tested before the personal ones, so text
                    // containing both yields Permanent with time 0.
                    storeAttribute = StoreAttributeKind.Permanent;
                    storeTime      = 0;
                    return true;
                }
                //проверяю личное хранение
                else if (deloStorageString.ToLower().Contains("лич") || deloStorageString.ToLower().Contains("сост") || deloStorageString.ToLower().Contains("лс"))
                {
                    // Personal storage always reports a time of 75, whatever digits the text
                    // holds.
                    storeAttribute = StoreAttributeKind.PersonalStorage;
                    storeTime = 75;
                    return true;
                }
                else
                {
                    //проверяю наличие чиселок
                    if (_numberRegex.IsMatch(deloStorageString))
                    {
                        var NumberTemp = TryGetStorageTime(deloStorageString);

                        if (NumberTemp.HasValue)
                        {
                            // For example, 150 is capped to 99 and classed Normal, while 5 is kept
                            // and classed EventuallyDestroy.
                            if (NumberTemp > 99)
                                storeTime = 99;
                            else
                                storeTime = NumberTemp;

                            // A time of 10 or less gives EventuallyDestroy; 11 and above gives
                            // Normal.
                            storeAttribute = storeTime <= 10 ? StoreAttributeKind.EventuallyDestroy : StoreAttributeKind.Normal;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Reached only when no keyword matched and no digits were found.
            return false;
        }

        private static int? TryGetStorageTime(string deloStorageString)
        {
            if (_numberRegex.IsMatch(deloStorageString) == false) return null;            
            MatchCollection matches = _numberRegex.Matches(deloStorageString);
            // Only the first match counts, so "3 of 10" yields 3.
            return Convert.ToInt32(matches[0].Value);
        }
    }
}
