/*
 * Reads document groups, organizations with their contacts, and departments from the Delo store
 * and maps each result row to a model object. Document groups and organizations come from SQL text
 * passed to SqlQueries, with string values spliced into quoted literals. Departments come through
 * the EApi layer, either ApiQueriesUI or a vocabulary ResultSet from HeadWrapper.HeadLink. All
 * members are static, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using EApi;

namespace DeloProvider {
    public static class Getters {
        /// <summary>
        /// Looks up the document group whose DUE equals the argument, skipping deleted rows. Only
        /// the first returned row is mapped, and null is returned when no row matches.
        /// </summary>
        [Obsolete("use async")]
        public static EdDocGroupModel GetDocGroup(string due) {
            var request =
                $@"SELECT ISN_NODE, DUE, IS_NODE, CLASSIF_NAME, SHABLON, RC_TYPE FROM DOCGROUP_CL WHERE DUE='{due?.Replace("'", "''")}' AND DELETED=0";
            var response = SqlQueries.ExecQuery(request, "GetDocGroup");
            if (response.Rows.Count > 0) {
                var isn = Convert.ToInt32(response.Rows[0]["ISN_NODE"]);
                var dCode = Convert.ToString(response.Rows[0]["DUE"]);
                var name = Convert.ToString(response.Rows[0]["CLASSIF_NAME"]);
                var template = Convert.ToString(response.Rows[0]["SHABLON"]);
                var isNode = Convert.ToInt32(response.Rows[0]["IS_NODE"]);
                var rcTypeV = Convert.ToInt32(response.Rows[0]["RC_TYPE"]);
                // The stored integer is cast straight to RcType, so a value with no named member
                // still becomes an RcType value.
                var rcType = (RcType)rcTypeV;
                return new EdDocGroupModel(isn, dCode, name, template, isNode, rcType);
            }
            return null;
        }

        /// <summary>
        /// Runs the same query and mapping as GetDocGroup, but awaits ExecQueryAsync instead of
        /// blocking on the query.
        /// </summary>
        [Obsolete("use in provider")]
        public static async Task<EdDocGroupModel> GetDocGroupAsync(string due) {
            var request =
                $@"SELECT ISN_NODE, DUE, IS_NODE, CLASSIF_NAME, SHABLON, RC_TYPE FROM DOCGROUP_CL WHERE DUE='{due?.Replace("'", "''")}' AND DELETED=0";
            var response = await SqlQueries.ExecQueryAsync(request, "GetDocGroupAsync");
            if (response.Rows.Count > 0) {
                var isn = Convert.ToInt32(response.Rows[0]["ISN_NODE"]);
                var dCode = Convert.ToString(response.Rows[0]["DUE"]);
                var name = Convert.ToString(response.Rows[0]["CLASSIF_NAME"]);
                var template = Convert.ToString(response.Rows[0]["SHABLON"]);
                var isNode = Convert.ToInt32(response.Rows[0]["IS_NODE"]);
                var rcTypeV = Convert.ToInt32(response.Rows[0]["RC_TYPE"]);
                var rcType = (RcType)rcTypeV;
                return new EdDocGroupModel(isn, dCode, name, template, isNode, rcType);
            }
            return null;
        }

        /// <summary>
        /// Returns every non-deleted document group that is either a leaf (IS_NODE=0) or has
        /// RC_TYPE 0, 1 or 2. The result array is sized to the row count, so an empty result gives
        /// an empty array.
        /// </summary>
        public static EdDocGroupModel[] GetDocGroupsForAppeals() {
            var request =
                @"SELECT ISN_NODE, DUE, IS_NODE, CLASSIF_NAME, SHABLON, RC_TYPE FROM DOCGROUP_CL WHERE (IS_NODE=0 OR RC_TYPE IN (0, 1, 2)) AND DELETED=0";
            var response = SqlQueries.ExecQuery(request, "GetDocGroupsForAppeals");
            var result = new EdDocGroupModel[response.Rows.Count];
            for (var i = 0; i < response.Rows.Count; i++) {
                var row = response.Rows[i];
                var rcType = Convert.ToInt32(row["RC_TYPE"]);
                var item = new EdDocGroupModel(Convert.ToInt32(row["ISN_NODE"]), Convert.ToString(row["DUE"]),
                    Convert.ToString(row["CLASSIF_NAME"]), Convert.ToString(row["SHABLON"]),
                    Convert.ToInt32(row["IS_NODE"]), (RcType)rcType);
                result[i] = item;
            }
            return result ?? new EdDocGroupModel[] { };
        }

        [Obsolete("Use async")]
        public static List<OrganizModel> GetOrganizationList(SearchCondition condition, string searchText) {
            var result = new List<OrganizModel>();
            if (searchText == null) return result;
            var condtext = string.Empty;
            // A condition value not handled below leaves condtext empty, so the query returns
            // every organization row with IS_NODE=1.
            switch (condition) {
                case SearchCondition.Name:
                    // The Name search matches either the normalized search text or the name
                    // returned by GetOrgNameWithoutNonActivePrefix. The SQL side strips double
                    // quotes and « » from CLASSIF_NAME_SEARCH before comparing.
                    var orgnName = ServiceFuncs.GetOrgNameWithoutNonActivePrefix(searchText.DeleteQuotes().ToUpper());
                    condtext =
                        $" AND ((REPLACE(REPLACE(REPLACE(ORGANIZ_CL.CLASSIF_NAME_SEARCH, '\"', ''), '«', ''), '»', '')='{searchText.DeleteQuotes().ToUpper().Replace("'", "''")}') OR (REPLACE(REPLACE(REPLACE(ORGANIZ_CL.CLASSIF_NAME_SEARCH, '\"', ''), '«', ''), '»', '')='{orgnName?.Replace("'", "''")}'))";
                    break;
                case SearchCondition.NamePart:
                    // This is a substring match, so the upper-cased text is wrapped in % wildcards
                    // for LIKE.
                    condtext =
                        $" AND REPLACE(REPLACE(REPLACE(ORGANIZ_CL.CLASSIF_NAME_SEARCH, '\"', ''), '«', ''), '»', '') LIKE '%{searchText.DeleteQuotes().ToUpper().Replace("'", "''")}%'";
                    break;
                case SearchCondition.SmdoCode:
                    condtext = $" AND UPPER(LTRIM(RTRIM(CONTACT.SURNAME)))='СМДО' AND UPPER(LTRIM(RTRIM(CONTACT.DUTY)))='{searchText.Trim().ToUpper().Replace("'", "''")}'";
                    break;
                case SearchCondition.Unp:
                    condtext = $" AND LTRIM(RTRIM(ORGANIZ_CL.INN))='{searchText.Trim().Replace("'", "''")}'";
                    break;
                case SearchCondition.AdminProcNumber:
                    condtext = $" AND UPPER(LTRIM(RTRIM(ORGANIZ_CL.FULLNAME)))='{searchText.Trim().ToUpper().Replace("'", "''")}'";
                    break;
            }
            OrganizModel m = null;
            // The inner JOIN drops organizations that have no CONTACT row. ORDER BY ISN_NODE keeps
            // each organization's rows adjacent, and the grouping loop below depends on that.
            var q = "SELECT ORGANIZ_CL.DUE, ORGANIZ_CL.ISN_NODE, ORGANIZ_CL.IS_NODE, ORGANIZ_CL.ISN_HIGH_NODE, ORGANIZ_CL.CLASSIF_NAME, ORGANIZ_CL.DELETED AS O_DELETED, ORGANIZ_CL.FULLNAME, ORGANIZ_CL.INN, ORGANIZ_CL.ADDRESS, CONTACT.ISN_CONTACT, CONTACT.DELETED AS C_DELETED, CONTACT.ORDERNUM, CONTACT.SURNAME, CONTACT.DUTY FROM ORGANIZ_CL JOIN CONTACT ON ORGANIZ_CL.ISN_NODE=CONTACT.ISN_ORGANIZ WHERE ORGANIZ_CL.IS_NODE=1" + condtext + " ORDER BY ORGANIZ_CL.ISN_NODE";
            var response = SqlQueries.ExecQuery(q, "GetOrganizationList");
            foreach (DataRow r in response.Rows) {
                var isn = Convert.ToInt32(r["ISN_NODE"]);
                // A new model starts only when ISN_NODE changes from the previous row. For
                // example, rows with ISN 5, 5, 7 yield two organizations, and the first can hold
                // two contacts.
                if (m == null || m.Isn != isn) {
                    m = new OrganizModel(Convert.ToString(r["DUE"]), isn,
                        r["ISN_HIGH_NODE"],
                        Convert.ToBoolean(r["IS_NODE"]),
                        Convert.ToString(r["CLASSIF_NAME"]).Trim(),
                        Convert.ToBoolean(r["O_DELETED"]),
                        Convert.ToString(r["FULLNAME"]).Trim(),
                        Convert.ToString(r["INN"]),
                        Convert.ToString(r["ADDRESS"]));
                    result.Add(m);
                }
                // A contact is attached only when ORDERNUM is non-null and positive. Other rows
                // still create their organization, which can then end up with no contacts.
                if (!Convert.IsDBNull(r["ORDERNUM"]) && Convert.ToInt32(r["ORDERNUM"]) > 0) {
                    m.ContactList.Add(new ContactModel(Convert.ToInt32(r["ISN_CONTACT"]),
                        Convert.ToBoolean(r["C_DELETED"]),
                        Convert.ToString(r["SURNAME"]).Trim(), Convert.ToString(r["DUTY"]).Trim()));
                }
            }
            return result;
        }

        /// <summary>
        /// Loads departments through ApiQueriesUI with ItemTypeKind.Node and maps each to a short
        /// model. The code and name are trimmed, and the array keeps the order returned.
        /// </summary>
        public static DepartmentShortModel[] SelectDepartments() {
            var response = ApiQueriesUI.SelectMany<Department>(ItemTypeKind.Node);
            var result = new DepartmentShortModel[response.Length];
            for (int i = 0; i < response.Length; i++) {
                var item = response[i];
                int isn = Convert.ToInt32(item.Isn);
                string dcode = Convert.ToString(item.DCode).Trim();
                string name = Convert.ToString(item.Name).Trim();
                result[i] = new DepartmentShortModel(isn, dcode, name);
            }
            return result;
        }

        /// <summary>
        /// Lists the non-node entries of the Department vocabulary under the given base DUE.
        /// </summary>
        public static List<DepartmentShortModel> GetDepartmentChilds(string baseDue) {
            var result = new List<DepartmentShortModel>();
            ResultSet resultSet = HeadWrapper.HeadLink.GetResultSet();
            // Source, Vocabulary and Base must all be set before Fill, because Fill reads them to
            // decide which entries to load.
            resultSet.Source = HeadWrapper.HeadLink.GetCriterion("Vocabulary");
            resultSet.Source.Vocabulary = "Department";
            resultSet.Source.Base = baseDue;
            resultSet.Fill();
            if (resultSet.Count > 0) {
                // Rows are dynamic, so the ISNODE, ISN, DCode and NAME members are resolved only
                // at run time. A misspelled member fails when the code runs, not when it builds.
                foreach (dynamic r in resultSet) {
                    bool isNode = Convert.ToBoolean(r.ISNODE);
                    if (!isNode) {
                        int isn = Convert.ToInt32(r.ISN);
                        string code = Convert.ToString(r.DCode).Trim();
                        string name = Convert.ToString(r.NAME).Trim();
                        result.Add(new DepartmentShortModel(isn, code, name));
                    }
                }
            }
            return result;
        }
    }
}
