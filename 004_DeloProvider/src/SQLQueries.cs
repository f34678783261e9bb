/*
 * Runs SQL text through the link held in HeadWrapper.HeadLink and copies the ADODB recordset it
 * returns into a DataTable, then builds typed results from that table. Most readers go through
 * ExecQueryInternal, directly or via its Task.Run wrapper, so a failure there is logged and comes
 * back as an empty table rather than an exception; ExecQueryUnsafeInternal lets exceptions
 * propagate instead. Scalar and row-check helpers read the first cell or the row count, while the
 * citizen, department and nomenclature readers map columns onto models. Departments are linked to
 * each other by parent ISN and to nomenclatures by their DUE code.
 */
using EdExtensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace DeloProvider
{
    public static class SqlQueries
    {
        /// <summary>
        /// CallerMemberName fills caller with the calling member's name at compile time, so the log
        /// written on failure shows where the query came from.
        /// </summary>
        public static DataTable ExecQuery(string query, [CallerMemberName] string caller = "")
        {
            return ExecQueryInternal(query, caller);
        }

        /// <summary>
        /// Same as ExecQuery, except that errors from the link or from filling the table are not
        /// caught and reach the caller.
        /// </summary>
        public static DataTable ExecQueryUnsafe(string query, [CallerMemberName] string caller = "")
        {
            return ExecQueryUnsafeInternal(query, caller);
        }

        /// <summary>
        /// The synchronous query runs on a thread-pool thread. The caller name is captured at the
        /// call site before the hop, so the log still names the original member.
        /// </summary>
        public async static Task<DataTable> ExecQueryAsync(string query, [CallerMemberName] string caller = "")
        {
            return await Task.Run(() => ExecQueryInternal(query, caller));
        }

        /// <summary>
        /// Returns an empty table when there is no link, when the query throws, or when the
        /// returned object is neither a Recordset nor a Record. A caller therefore cannot tell a
        /// failed query from one that matched no rows.
        /// </summary>
        static DataTable ExecQueryInternal(string query, string caller)
        {
            DataTable result = new DataTable();
            if (HeadWrapper.HeadLink != null)
            {
                try
                {
                    DataTable db = new DataTable();
                    EApi.ResultSet resultSet = HeadWrapper.HeadLink.GetResultSet();
                    dynamic recordset = resultSet.GetRecordset(query);
                    if ((recordset is ADODB.Recordset || recordset is ADODB.Record))
                    {
                        // The recordset copies its rows into db (there is no OleDb here). The
                        // recordset is closed afterwards, even when Fill throws, because Fill does
                        // not close it itself.
                        try { recordset.Fill(db); }
                        finally { recordset.Close(); }
                    }
                    result = db;
                }
                catch (Exception ex)
                {
                    // The log entry holds the caller, the full SQL text and the innermost
                    // exception message, each on its own line.
                    Logger.WriteMessage("\r\n" + caller + "\r\n" + query + "\r\n" + ex.GetRootMessage(), nameof(ExecQueryInternal));
                }
            }
            return result;
        }

        /// <summary>
        /// Same steps as ExecQueryInternal without the catch. Only the missing-link case still
        /// yields an empty table.
        /// </summary>
        static DataTable ExecQueryUnsafeInternal(string query, string caller)
        {
            DataTable result = new DataTable();
            if (HeadWrapper.HeadLink != null)
            {
                DataTable db = new DataTable();
                EApi.ResultSet resultSet = HeadWrapper.HeadLink.GetResultSet();
                dynamic recordset = resultSet.GetRecordset(query);
                if ((recordset is ADODB.Recordset || recordset is ADODB.Record))
                {
                    try { recordset.Fill(db); }
                    finally { recordset.Close(); }
                }
                result = db;
            }
            return result;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal; for example
        /// O'NEIL becomes O''NEIL. A null value throws NullReferenceException.
        /// </summary>
        static string SqlEscape(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Passing callerMemberName on keeps the original caller in the log instead of
        /// "ExecuteScalar".
        /// </summary>
        public static object ExecuteScalar(string query, [CallerMemberName] string callerMemberName = "")
        {
            var dt = ExecQuery(query, callerMemberName);
            // With no rows, including after a logged failure, the result is string.Empty, not
            // null.
            return dt.Rows.Count > 0 ? dt.Rows[0][0] : string.Empty;
        }

        public async static Task<object> ExecuteScalarAsync(string query, [CallerMemberName] string callerMemberName = "")
        {
            var dt = await ExecQueryAsync(query, callerMemberName);
            return dt.Rows.Count > 0 ? dt.Rows[0][0] : string.Empty;
        }

        /// <summary>
        /// Unlike the untyped overload, this one hands null to TryConvertTo when there are no rows.
        /// </summary>
        public static T ExecuteScalar<T>(string query, [CallerMemberName] string callerMemberName = "")
        {
            var dt = ExecQuery(query, callerMemberName);
            object res = dt.Rows.Count > 0 ? dt.Rows[0][0] : null;
            return res.TryConvertTo<T>();
        }

        public async static Task<T> ExecuteScalarAsync<T>(string query, [CallerMemberName] string callerMemberName = "")
        {
            var dt = await ExecQueryAsync(query, callerMemberName);
            object res = dt.Rows.Count > 0 ? dt.Rows[0][0] : null;
            return res.TryConvertTo<T>();
        }

        [Obsolete("commented", true)]
        public static void ExecuteNonQuery(string query, [CallerMemberName] string callerMemberName = "")
        {

        }

        /// <summary>
        /// A failed query also yields false, because ExecQuery turns errors into an empty table.
        /// </summary>
        public static bool HasRows(string query, [CallerMemberName] string callerMemberName = "")
        {
            var dt = ExecQuery(query, callerMemberName);
            return dt.Rows.Count > 0;
        }

        public async static Task<bool> HasRowsAsync(string query, [CallerMemberName] string callerMemberName = "")
        {
            var dt = await ExecQueryAsync(query, callerMemberName);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Every search value is upper-cased and escaped, then matched exactly against the *_search
        /// columns and against upper(citizen_addr). A null argument throws on ToUpper before any
        /// query runs.
        /// </summary>
        [Obsolete("remove")]
        public async static Task<CitizenViewModel[]> GetCitizensByExactFioAsync(string fio, string post, string city, string address, [CallerMemberName] string callerMemberName = "")
        {
            var result = new List<CitizenViewModel>();
            string query =
                    "select ISN_CITIZEN, citizen_surname_search, zipcode, citizen_city_search, citizen_addr, e_mail, isn_region, phone from citizen" +
                    " where deleted=0 and citizen_surname_search='" + SqlEscape(fio.ToUpper()) + "' and zipcode='" + SqlEscape(post.ToUpper()) +
                    "' and citizen_city_search='" + SqlEscape(city.ToUpper()) + "' and upper(citizen_addr)='" + SqlEscape(address.ToUpper()) + "'";

            DataTable dt = await ExecQueryAsync(query, callerMemberName);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                // Convert.ToInt32 throws on a DBNull ISN_CITIZEN. The string columns turn DBNull
                // into an empty string.
                int isn = Convert.ToInt32(row["ISN_CITIZEN"]);
                string _fio = Convert.ToString(row["citizen_surname_search"]);
                string _post = Convert.ToString(row["zipcode"]);
                string _city = Convert.ToString(row["citizen_city_search"]);
                string _adr = Convert.ToString(row["citizen_addr"]);
                string _email = Convert.ToString(row["e_mail"]);
                string _phone = Convert.ToString(row["phone"]);
                // isn_region is selected but not passed on.
                var vm = new CitizenViewModel(isn, _fio, _post, _city, _adr, _email, _phone, null);
                result.Add(vm);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Filters on surname only. Zipcode, city and address are read back but not matched.
        /// </summary>
        [Obsolete("remove")]
        public async static Task<CitizenViewModel[]> GetCitizensByExactFio2Async(string fio, [CallerMemberName] string callerMemberName = "")
        {
            var result = new List<CitizenViewModel>();
            string query =
                    "select ISN_CITIZEN, citizen_surname_search, zipcode, citizen_city_search, citizen_addr, e_mail, phone, isn_region from citizen" +
                    " where deleted=0 and citizen_surname_search='" + SqlEscape(fio.ToUpper()) + "'";  

            DataTable dt = await ExecQueryAsync(query, callerMemberName);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                int isn = Convert.ToInt32(row["ISN_CITIZEN"]);
                string _fio = Convert.ToString(row["citizen_surname_search"]);
                string _post = Convert.ToString(row["zipcode"]);
                string _city = Convert.ToString(row["citizen_city_search"]);
                string _adr = Convert.ToString(row["citizen_addr"]);
                string _email = Convert.ToString(row["e_mail"]);
                string _phone = Convert.ToString(row["phone"]);
                var vm = new CitizenViewModel(isn, _fio, _post, _city, _adr, _email, _phone, null);
                result.Add(vm);
            }
            return result.ToArray();
        }

        /// <summary>
        /// The LIKE pattern puts a space before the wildcard, so "IVANOV" matches "IVANOV IVAN" but
        /// not "IVANOV" alone or "IVANOVA". The other three fields must still match exactly.
        /// </summary>
        [Obsolete("remove")]
        public async static Task<CitizenViewModel[]> GetCitizensByStartsWithLastNameAsync(string lastName, string post, string city, string address, [CallerMemberName] string callerMemberName = "")
        {
            var result = new List<CitizenViewModel>();
            string query =
                    "select ISN_CITIZEN, citizen_surname_search, zipcode, citizen_city_search, citizen_addr, e_mail, phone, isn_region from citizen" +
                    " where deleted=0 and citizen_surname_search like '" + SqlEscape(lastName.ToUpper()) + " %' and zipcode='" + SqlEscape(post.ToUpper()) +
                    "' and citizen_city_search='" + SqlEscape(city.ToUpper()) + "' and upper(citizen_addr)='" + SqlEscape(address.ToUpper()) + "'";

            DataTable dt = await ExecQueryAsync(query, callerMemberName);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                int isn = Convert.ToInt32(row["ISN_CITIZEN"]);
                string _fio = Convert.ToString(row["citizen_surname_search"]);
                string _post = Convert.ToString(row["zipcode"]);
                string _city = Convert.ToString(row["citizen_city_search"]);
                string _adr = Convert.ToString(row["citizen_addr"]);
                string _email = Convert.ToString(row["e_mail"]);
                string _phone = Convert.ToString(row["phone"]);
                var vm = new CitizenViewModel(isn, _fio, _post, _city, _adr, _email, _phone, null);
                result.Add(vm);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Climbs from the given department towards the root and returns the DUE of the first
        /// ancestor whose CARD_FLAG is "1" or whose DUE is "0.". The starting department is never
        /// tested itself, because the loop moves to the parent before checking. Example: 15 has
        /// parent 7 (flag "0"), 7 has parent 3 (flag "1", DUE "0.1.") gives "0.1.". The whole
        /// department table is read on every call.
        /// </summary>
        public static string GetKartDepByChildDep(int depIsn)
        {
            var deps = GetAllDepartments();
            var errorStr = "0.";
            DepartmentShortModelCustom targetNode = deps.FirstOrDefault(x => x.Isn.Equals(depIsn));
            // An unknown depIsn returns "0." rather than throwing.
            if (targetNode == null)
                return errorStr;
            var depName = targetNode.Name?.ToString();
            while (true)
            {
                // A department with no parent, or with a parent of zero, ends the walk and returns
                // "0.", the same value as for an unknown depIsn: the given department (the root,
                // say) or an ancestor that is neither card-holding nor root.
                if (targetNode.ParentIsn == null || targetNode.ParentIsn == 0)
                    return errorStr;
                var parentIsn = targetNode.ParentIsn;
                targetNode = deps.FirstOrDefault(x => x.Isn.Equals(parentIsn));
                if (targetNode == null)
                {
                    // A parent ISN with no matching row means the tree is broken. This path
                    // throws, unlike the unknown-start case, and names the starting department and
                    // the missing parent.
                    throw new Exception("Нарушена целостность БД СЭД: в таблице [DEPARTMENT] для должностного лица " + depName + " " +
                        $"(ISN = {depIsn}) не найдено подразделение с ISN = {parentIsn}.\r\n" +
                        "Сообщите об ошибке администратору СЭД.");
                }
                if (targetNode.CardFlag == "1" || targetNode.DCode == "0.")
                    return targetNode.DCode;
            }
        }

        /// <summary>
        /// Reads every department row with no filter, deleted ones included.
        /// </summary>
        public static List<DepartmentShortModelCustom> GetAllDepartments()
        {
            var result = new List<DepartmentShortModelCustom>();
            string query = "select ISN_NODE, ISN_HIGH_NODE, CARD_FLAG, CLASSIF_NAME, DUE from department";
            DataTable dt = ExecQuery(query);
            foreach (DataRow row in dt.Rows)
            {
                var isn = Convert.ToInt32(row["ISN_NODE"]);
                int? highIsn = null;
                // A DBNull parent becomes an empty string through Convert.ToString, so TryParse
                // fails and ParentIsn stays null. That null is what ends the walk in
                // GetKartDepByChildDep.
                if (int.TryParse(Convert.ToString(row["ISN_HIGH_NODE"]), out int hi))
                    highIsn = hi;
                string cardFlag = Convert.ToString(row["CARD_FLAG"]);
                string classifName = Convert.ToString(row["CLASSIF_NAME"]);
                string dCode = Convert.ToString(row["DUE"]);
                DepartmentShortModelCustom dep = new DepartmentShortModelCustom(isn, highIsn, cardFlag, classifName, dCode);
                result.Add(dep);
            }
            return result;
        }

        public async static Task<DepartmentModelSS[]> GetDepsForNomenclSelectorAsync()
        {
            // The isn_high_node filter drops the root, so Convert.ToInt32 on ISN_HIGH_NODE below
            // does not meet DBNull. The rows come back in weight order, and the array keeps that
            // order.
            string query = "select classif_name, isn_node, isn_high_node, deleted, due from department " +
            " where is_node = 0 and isn_high_node is not null order by weight";
            DataTable dt = await ExecQueryAsync(query);
            DepartmentModelSS[] result = new DepartmentModelSS[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                // The query names the columns in lower case while the code reads them in upper
                // case. This works because DataTable column lookup falls back to a
                // case-insensitive match.
                int isn_node = Convert.ToInt32(row["ISN_NODE"]);
                string classif_name = Convert.ToString(row["CLASSIF_NAME"]);
                int isn_high_node = Convert.ToInt32(row["ISN_HIGH_NODE"]);
                string due = Convert.ToString(row["DUE"]);
                bool deleted = Convert.ToBoolean(row["DELETED"]);
                result[i] = new DepartmentModelSS(classif_name, isn_node, isn_high_node, due, deleted);
            }
            // HasChild is true when any other selected row points to this node as its parent. This
            // is a quadratic scan over the array.
            foreach (var dp in result)
            {
                dp.HasChild = result.Any(x => x.ISN_HIGH_NODE == dp.ISN_NODE);
            }
            return result;
        }

        /// <summary>
        /// Attaches each open nomenclature (closed=0) to the first department in deps whose DUE
        /// equals its DUE. A nomenclature with no matching department is dropped without notice.
        /// The list is changed in place.
        /// </summary>
        public static void RegFillNomenkls(ref List<DepartmentModelSS> deps)
        {
            var nomenklName = string.Empty;
            try
            {
                string query = "SELECT * FROM NOMENKL_CL where closed=0 ORDER BY DUE";
                DataTable dt = ExecQuery(query);
                foreach (DataRow row in dt.Rows)
                {
                    int? endYear = null;
                    // A DBNull END_YEAR leaves endYear null. The catch also hides a value that
                    // cannot convert or a missing column.
                    try
                    {
                        if (!(row["END_YEAR"] is DBNull))
                            endYear = Convert.ToInt32(row["END_YEAR"]);
                    }
                    catch { }

                    int? eDocument = null;
                    // Convert.ToInt32 throws on DBNull, so the catch is what turns an empty
                    // E_DOCUMENT into null.
                    try
                    {
                        eDocument = Convert.ToInt32(row["E_DOCUMENT"]);
                    }
                    catch { }
                    int isn = Convert.ToInt32(row["ISN_LCLASSIF"]);
                    nomenklName = Convert.ToString(row["CLASSIF_NAME"]);
                    int year = Convert.ToInt32(row["YEAR_NUMBER"]);
                    string due = Convert.ToString(row["DUE"]);
                    string nomNum = Convert.ToString(row["NOM_NUMBER"]);

                    string secur = Convert.ToString(row["SECURITY"]);

                    var nomenkl = new NomenclModel(isn, nomenklName, year, endYear, due, nomNum, secur, eDocument);
                    foreach (var dep in deps)
                    {
                        if (dep.DUE == nomenkl.DUE)
                        {
                            dep.NomenclList.Add(nomenkl);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // nomenklName holds the name of the row being read only once CLASSIF_NAME has been
                // read. If an earlier conversion in the row fails, the message names the previous
                // row's nomenclature, or is empty on the first row. The original stack trace is
                // lost in the rethrow.
                throw new Exception(ex.Message + "; Номенкатура: '" + nomenklName + "'");
            }
        }

        /// <summary>
        /// Sets HasChild to true for each department that is a parent of another one in the list.
        /// It never sets it back to false, so flags left over from earlier runs stay.
        /// </summary>
        public static void ProcessNomenkls(ref List<DepartmentModelSS> deps)
        {
            foreach (var dep in deps)
            {
                foreach (var d in deps)
                {
                    if (dep.ISN_NODE == d.ISN_HIGH_NODE)
                    {
                        dep.HasChild = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same column mapping and null handling as RegFillNomenkls but returns one flat
        /// array in DUE order, without matching against departments. A conversion failure here
        /// propagates without the nomenclature name.
        /// </summary>
        public async static Task<NomenclModel[]> RegFillNomenklsAsync()
        {
            string nomenklName = string.Empty;
            string query = "SELECT * FROM NOMENKL_CL where closed=0 ORDER BY DUE";
            DataTable dt = await ExecQueryAsync(query);
            NomenclModel[] result = new NomenclModel[dt.Rows.Count];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                int? endYear = null;
                try
                {
                    if (!(row["END_YEAR"] is DBNull))
                        endYear = Convert.ToInt32(row["END_YEAR"]);
                }
                catch { }

                int? eDocument = null;
                try
                {
                    eDocument = Convert.ToInt32(row["E_DOCUMENT"]);
                }
                catch { }
                int isn = Convert.ToInt32(row["ISN_LCLASSIF"]);
                nomenklName = Convert.ToString(row["CLASSIF_NAME"]);
                int year = Convert.ToInt32(row["YEAR_NUMBER"]);
                string due = Convert.ToString(row["DUE"]);
                string nomNum = Convert.ToString(row["NOM_NUMBER"]);

                string secur = Convert.ToString(row["SECURITY"]);

                var nomenkl = new NomenclModel(isn, nomenklName, year, endYear, due, nomNum, secur, eDocument);
                result[i] = nomenkl;
            }
            return result;
        }
    }
}
