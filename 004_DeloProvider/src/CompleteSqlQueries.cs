/*
 * Looks up organizations and rubrics by putting escaped search values into fixed SQL text and
 * running it through SqlQueries.ExecQueryAsync. The organization search picks one WHERE fragment
 * for the chosen search condition. It then folds the joined organization and contact rows into one
 * model per organization. The rubric lookup joins the matching DUE values with a pipe.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace DeloProvider
{
    public static class CompleteSqlQueries
    {
        /// <summary>
        /// Doubling each single quote keeps the value inside a SQL string literal, so O'Neil
        /// becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static async Task<List<OrganizModel>> GetOrganizationListAsync(SearchCondition condition,
                                                                               string searchText)
        {
            List<OrganizModel> result = new List<OrganizModel>();
            // A null search text returns an empty list without querying the database.
            if (searchText == null) return result;

            string queryPart = string.Empty;
            // A condition without a case here leaves queryPart empty, so only the IS_NODE=1 filter
            // applies.
            switch (condition)
            {
                case SearchCondition.Name:
                    // The name matches either the quote-stripped, upper-cased text or that text
                    // with the non-active prefix removed. The column has its straight and
                    // guillemet quotes removed so that quote marks don't affect the comparison.
                    var nonActive = ServiceFuncs.GetOrgNameWithoutNonActivePrefix(
                        DeloProviderExtensions.DeleteQuotes(searchText).ToUpper());
                    queryPart =
                        " AND ((REPLACE(REPLACE(REPLACE(ORGANIZ_CL.CLASSIF_NAME_SEARCH, '\"', ''), '«', ''), '»', '')='" +
                        EscapeSql(DeloProviderExtensions.DeleteQuotes(searchText).ToUpper()) +
                        "') OR (REPLACE(REPLACE(REPLACE(ORGANIZ_CL.CLASSIF_NAME_SEARCH, '\"', ''), '«', ''), '»', '')='" +
                        EscapeSql(nonActive) + "'))";
                    break;
                case SearchCondition.NamePart:
                    queryPart =
                        " AND REPLACE(REPLACE(REPLACE(ORGANIZ_CL.CLASSIF_NAME_SEARCH, '\"', ''), '«', ''), '»', '') LIKE '%" +
                        EscapeSql(DeloProviderExtensions.DeleteQuotes(searchText).ToUpper()) + "%'";
                    break;
                // The SMDO code is stored on a contact whose trimmed, upper-cased surname is СМДО,
                // with the code in DUTY.
                case SearchCondition.SmdoCode:
                    queryPart =
                        " AND UPPER(LTRIM(RTRIM(CONTACT.SURNAME)))='СМДО' AND UPPER(LTRIM(RTRIM(CONTACT.DUTY)))='" +
                        EscapeSql(searchText.Trim().ToUpper()) + "'";
                    break;
                case SearchCondition.Unp:
                    queryPart = " AND LTRIM(RTRIM(ORGANIZ_CL.INN))='" + EscapeSql(searchText.Trim()) + "'";
                    break;
                case SearchCondition.AdminProcNumber:
                    queryPart = " AND UPPER(LTRIM(RTRIM(ORGANIZ_CL.FULLNAME)))='" +
                                EscapeSql(searchText.Trim().ToUpper()) + "'";
                    break;
            }
            OrganizModel currentOrganiz = null;
            // Sorting by ISN_NODE keeps all rows of one organization together. The loop relies on
            // this, because it starts a new model only when ISN_NODE changes. Unsorted rows would
            // split one organization into several models.
            string query =
                "SELECT ORGANIZ_CL.DUE, ORGANIZ_CL.ISN_NODE, ORGANIZ_CL.IS_NODE, ORGANIZ_CL.ISN_HIGH_NODE, ORGANIZ_CL.CLASSIF_NAME, ORGANIZ_CL.DELETED AS O_DELETED, ORGANIZ_CL.FULLNAME, ORGANIZ_CL.INN, ORGANIZ_CL.ADDRESS, CONTACT.ISN_CONTACT, CONTACT.DELETED AS C_DELETED, CONTACT.ORDERNUM, CONTACT.SURNAME, CONTACT.DUTY FROM ORGANIZ_CL JOIN CONTACT ON ORGANIZ_CL.ISN_NODE=CONTACT.ISN_ORGANIZ WHERE ORGANIZ_CL.IS_NODE=1" + queryPart +
                " ORDER BY ORGANIZ_CL.ISN_NODE";
            DataTable dt = await SqlQueries.ExecQueryAsync(query, nameof(GetOrganizationListAsync));
            foreach (DataRow row in dt.Rows)
            {
                int isnOrganiz = Convert.ToInt32(row["ISN_NODE"]);
                // For example, rows with ISN_NODE 5, 5 and 7 give two models, and the first one
                // collects contacts from both of its rows.
                if ((currentOrganiz == null) || (currentOrganiz.Isn != isnOrganiz))
                {
                    currentOrganiz = new OrganizModel(Convert.ToString(row["DUE"]), isnOrganiz, row["ISN_HIGH_NODE"],
                                                      Convert.ToBoolean(row["IS_NODE"]),
                                                      Convert.ToString(row["CLASSIF_NAME"]).Trim(),
                                                      Convert.ToBoolean(row["O_DELETED"]),
                                                      Convert.ToString(row["FULLNAME"]).Trim(),
                                                      Convert.ToString(row["INN"]),
                                                      Convert.ToString(row["ADDRESS"]));
                    result.Add(currentOrganiz);
                }
                // Only contacts with a positive ORDERNUM are attached, and a DBNull ORDERNUM is
                // skipped. The organization is still added even when none of its contacts qualify.
                if (!Convert.IsDBNull(row["ORDERNUM"]) && (Convert.ToInt32(row["ORDERNUM"]) > 0))
                {
                    currentOrganiz.ContactList.Add(new ContactModel(Convert.ToInt32(row["ISN_CONTACT"]),
                                                                    Convert.ToBoolean(row["C_DELETED"]),
                                                                    Convert.ToString(row["SURNAME"]).Trim(),
                                                                    Convert.ToString(row["DUTY"]).Trim()));
                }
            }
            return result;
        }

        public static async Task<string> GetRubricsDuesByCodesAsync(List<string> codes)
        {
            string result = null;
            try
            {
                // Each code is escaped and wrapped in quotes. A null list makes Select throw, and
                // the catch below turns that into a null result.
                string sql = "select due from rubric_cl where rubric_code in (" +
                             string.Join(",", codes.Select(code => "'" + EscapeSql(code) + "'")) + ")";
                DataTable dt = await SqlQueries.ExecQueryAsync(sql, nameof(GetRubricsDuesByCodesAsync));
                if (dt.Rows.Count > 0)
                {
                    string[] arr = new string[dt.Rows.Count];
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        arr[i] = Convert.ToString(dt.Rows[i][0]);
                    }
                    // For example, DUEs 0.1. and 0.2. produce "0.1.|0.2.".
                    result = string.Join("|", arr);
                }
            }
            catch
            {
            }
            // Returns null when no rows match or when any exception is swallowed by the empty
            // catch.
            return result;
        }
    }
}
