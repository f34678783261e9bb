/*
 * Builds vocabulary queries through the shared HeadWrapper.HeadLink connection and turns the
 * results into typed objects. Each query gets a ResultSet from the link and attaches a
 * "Vocabulary" criterion named after the requested type. It then sets the selection mode and
 * optional item type, excludes deleted entries, and fills the set. SelectOrganiz runs the
 * single-item query for leaf Organiz entries and copies the result into an OrganizModel.
 */
using System;
using System.Windows.Forms;

using System.Xml.Serialization;
using EApi;
using Newtonsoft.Json;

namespace DeloProvider
{
    public static class ApiQueriesUI
    {
        [Obsolete("use SelectClassif")]
        public static T SelectOne<T>(ItemTypeKind? itemTypeKind = null)
            where T : class, IBase
        {
            // Without a link no query runs and null is returned.
            if (HeadWrapper.HeadLink == null)
                return default(T);

            ResultSet resultSet = HeadWrapper.HeadLink.GetResultSet();
            resultSet.Source = HeadWrapper.HeadLink.GetCriterion("Vocabulary");
            // The vocabulary is picked by the CLR type name, so T's name must match a vocabulary.
            resultSet.Source.Vocabulary = typeof(T).Name;
            resultSet.Source.Select = "One";
            if (itemTypeKind != null)
                resultSet.Source.ItemType = itemTypeKind.Value.ToString();
            resultSet.Source.Deleted = "No";
            resultSet.Fill();

            if (resultSet.Count > 0)
                return (T)resultSet[0];

            return default(T);
        }

        [Obsolete("RESTRICT")]
        public static T[] SelectMany<T>(ItemTypeKind? itemTypeKind = null)
            where T : class, IBase
        {
            if (HeadWrapper.HeadLink == null)
                return new T[0];

            ResultSet resultSet = HeadWrapper.HeadLink.GetResultSet();
            resultSet.Source = HeadWrapper.HeadLink.GetCriterion("Vocabulary");
            resultSet.Source.Vocabulary = typeof(T).Name;
            resultSet.Source.Select = "Many";
            if (itemTypeKind != null)
                resultSet.Source.ItemType = itemTypeKind.Value.ToString();
            resultSet.Source.Deleted = "No";
            resultSet.Fill();

            T[] arResult = new T[resultSet.Count];
            for (int n = 0; n < resultSet.Count; n++)
                arResult[n] = (T)resultSet[n];

            return arResult;
        }

        public static OrganizModel SelectOrganiz()
        {
            OrganizModel organiz = null;
            Organiz o = SelectOne<Organiz>(ItemTypeKind.Leaf);
            if (o != null)
            {
                dynamic superior = null;
                // superior stays null for an entry without a parent.
                if (o.Parent != null) superior = o.Parent.Isn;

                // Convert.ToString turns null fields into empty strings, so the Trim calls do not
                // throw.
                organiz = new OrganizModel(Convert.ToString(o.DCode), Convert.ToInt32(o.Isn), superior, Convert.ToBoolean(o.IsNode), Convert.ToString(o.Name).Trim(), false, Convert.ToString(o.FullName).Trim(), Convert.ToString(o.INN), Convert.ToString(o.Address));
            }
            return organiz;
        }

    }
}
