/*
 * Runs queries through the shared API connection in HeadWrapper.HeadLink. Each method gets a
 * ResultSet, points its Source at a named criterion ("Table" or "Vocabulary"), sets parameters and
 * calls Fill before reading rows. Both GetFirstItem overloads return the first row, or null when
 * there is no connection, no row matches or any exception is thrown. GetVocabularyItems collects
 * every returned vocabulary row with Deleted set to "No". GetAddPropApiName searches a record's
 * additional properties for a name.
 */
using EApi;
using System;
using System.Collections.Generic;

namespace DeloProvider
{
    public static class ApiQueries
    {
        [Obsolete]
        public static T GetFirstItem<T>(Dictionary<string, string> parameters)
            where T : class, IBase
        {
            try
            {
                // Without a connection the method returns null instead of querying.
                if (HeadWrapper.HeadLink == null)
                    return null;

                ResultSet result = HeadWrapper.HeadLink.GetResultSet();
                result.Source = HeadWrapper.HeadLink.GetCriterion("Table");
                // Each dictionary entry becomes one criterion parameter.
                foreach (var item in parameters)
                    result.Source.SetParameters(item.Key, item.Value);

                result.Fill();

                if (result.Count == 0)
                    return null;

                return result[0];
            }
            catch
            {
                // Any failure, in Fill or in setting a parameter, comes back as null, so callers
                // cannot tell an error from no match.
                return null;
            }
        }

        /// <summary>
        /// Same query as the generic overload, but the first row is returned as dynamic.
        /// </summary>
        public static dynamic GetFirstItem(Dictionary<string, string> parameters)
        {
            try
            {
                if (HeadWrapper.HeadLink == null)
                    return null;

                ResultSet result = HeadWrapper.HeadLink.GetResultSet();
                result.Source = HeadWrapper.HeadLink.GetCriterion("Table");
                foreach (var item in parameters)
                    result.Source.SetParameters(item.Key, item.Value);

                result.Fill();

                if (result.Count == 0)
                    return null;

                return result[0];
            }
            catch
            {
                return null;
            }
        }

        [Obsolete]
        public static List<T> GetVocabularyItems<T>(
            VocabularyKind vk,
            SearchKind sk,
            SearchVocabularyValue svv,
            string val)
            where T : class, IBase
        {
            List<T> res = new List<T>();
            // Returns an empty list rather than null when there is no connection.
            if (HeadWrapper.HeadLink == null) return res;

            ResultSet result = HeadWrapper.HeadLink.GetResultSet();
            result.Source = HeadWrapper.HeadLink.GetCriterion("Vocabulary");
            result.Source.Vocabulary = vk.ToString();
            result.Source.SearchMode = sk.ToString();
            // The enum member's name selects which search field receives val.
            result.Source.SearchValue[svv.ToString()] = val;
            result.Source.Deleted = "No";

            result.Fill();

            if (result != null)
            {
                // Errors reported by Fill surface as a BrirariaException carrying the API's code
                // and text.
                if (result.ErrCode != 0)
                    throw new BrirariaException(result.ErrCode, result.ErrText);
                
                for (int i = 0; i < result.Count; i++)
                {
                    // Each row is cast to T, and a row of another type throws here, uncaught.
                    var elem = (T)result[i];
                    res.Add(elem);
                }
            }

            return res;
        }

        /// <summary>
        /// Через API получает имя доп.свойства по его внутреннему isn
        /// </summary>
        /// <param name="rcIsn">ИД доп.свойства</param>
        /// <param name="addPropName">Наименование доп. свойства</param>
        public static string GetAddPropApiName(int rcIsn, string addPropName)
        {
            string name = string.Empty;
            
            ResultSet result = HeadWrapper.HeadLink.GetResultSet();
            result.Source = HeadWrapper.HeadLink.GetCriterion("Table");
            result.Source.SetParameters("Rc.ISN", rcIsn);
            result.Fill();
            if (result.Count > 0)
            {
                // Only the first returned record is searched, and the match ignores case, so
                // "regnum" finds "RegNum".
                foreach (AddProp item in result[0].AddProps)
                {
                    string apiName = Convert.ToString(item.APIName);
                    if (apiName.Equals(addPropName, StringComparison.OrdinalIgnoreCase))
                    {
                        // The API's own spelling of the name is returned, not addPropName.
                        name = Convert.ToString(item.APIName);
                        break;
                    }

                } 
            }
            // Empty string when no record or property matches.
            return name;
        }
    }
}
