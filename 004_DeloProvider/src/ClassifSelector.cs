/*
 * Fetches the first entry of a named vocabulary through the shared HeadWrapper.HeadLink
 * connection, using late-bound dynamic calls. Each overload builds a result set, attaches a
 * "Vocabulary" criterion, names the vocabulary from a generic type or an enum value, optionally
 * adds an item-type filter, fills the set and returns element 0. Every overload returns null when
 * HeadLink is null or nothing matches.
 */
using Newtonsoft.Json;

namespace DeloProvider
{
    internal static class ClassifSelector
    {
        public static T SelectSingle<T>() where T : class, EApi.IBase
        {
            T classif = null;
            if (HeadWrapper.HeadLink != null)
            {
                dynamic sel;
                sel = HeadWrapper.HeadLink.GetResultSet();
                sel.Source = HeadWrapper.HeadLink.GetCriterion("Vocabulary");
                // The vocabulary name is T's class name, so T must be named exactly as the
                // vocabulary it maps to.
                sel.Source.Vocabulary = typeof(T).Name;
                sel.Source.Select = "One";
                sel.Source.Deleted = "No";

                sel.Fill();
                if (sel.Count > 0)
                {
                    // The dynamic item is converted to T at runtime, so an item of another type
                    // fails here rather than yielding null.
                    classif = sel[0];
                }
            }
            return classif;
        }

        public static T SelectSingle<T>(ItemTypeKind? itemType) where T : class, EApi.IBase
        {
            if (HeadWrapper.HeadLink != null)
            {
                dynamic sel;
                sel = HeadWrapper.HeadLink.GetResultSet();
                sel.Source = HeadWrapper.HeadLink.GetCriterion("Vocabulary");
                sel.Source.Vocabulary = typeof(T).Name;
                sel.Source.Select = "One";
                sel.Source.Deleted = "No";
                // A null itemType leaves ItemType unset, making this call equivalent to the
                // parameterless overload.
                if (itemType != null)
                {
                    // The criterion receives the enum member's name as text.
                    sel.Source.ItemType = itemType.ToString();
                }
                sel.Fill();
                if (sel.Count > 0)
                {
                    return sel[0];
                }
            }
            return null;
        }

        /// <summary>
        /// The result is dynamic because the vocabulary is chosen by the enum name, not by a
        /// compile-time type.
        /// </summary>
        public static dynamic SelectSingle(ClassifToSelectKind clKind)
        {
            if (HeadWrapper.HeadLink != null)
            {
                dynamic sel;
                sel = HeadWrapper.HeadLink.GetResultSet();
                sel.Source = HeadWrapper.HeadLink.GetCriterion("Vocabulary");
                sel.Source.Vocabulary = clKind.ToString();
                sel.Source.Select = "One";
                sel.Source.Deleted = "No";
                sel.Fill();
                if (sel.Count > 0)
                {
                    return sel[0];
                }
            }
            return null;
        }

        public static dynamic SelectSingle(ClassifToSelectKind clKind, ItemTypeKind itemType)
        {
            if (HeadWrapper.HeadLink != null)
            {
                dynamic sel;
                sel = HeadWrapper.HeadLink.GetResultSet();
                sel.Source = HeadWrapper.HeadLink.GetCriterion("Vocabulary");
                sel.Source.Vocabulary = clKind.ToString();
                sel.Source.Select = "One";
                sel.Source.Deleted = "No";
                // Here itemType is not nullable, so the filter is always applied.
                sel.Source.ItemType = itemType.ToString();
                sel.Fill();
                if (sel.Count > 0)
                {
                    return sel[0];
                }
            }
            return null;
        }
    }
}
