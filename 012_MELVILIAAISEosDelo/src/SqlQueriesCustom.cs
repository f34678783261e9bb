/*
 * Reads departments, nomenclature entries, registration cards and small lookup values from the
 * document database and maps them into model objects. Each method builds SQL text, runs it through
 * SqlQueries.ExecQuery or ExecuteScalar, and converts the resulting DataTable rows or scalar by
 * column name. The department methods share one row mapper, RecordsetToDepList, which can also
 * load each department's nomenclature through GetNomenclListForDepartment.
 * GetDepartmentsForNomencls widens its matches by fetching missing parent departments until the
 * tree is closed. GetDocRCsByNomenclISN assigns group numbers from REF_LINK links between cards.
 * EosLogic.DatabaseType and EosDeloVariables.DeloDbMainVersion pick the SQL dialect and which
 * optional columns are read.
 */
using DeloProvider;

using SolteTia.CommonUI;
using SolteTia.Enums;
using SolteTia.Extensions;

using MELVILIA.AIS.Logger;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MELVILIA.AIS.EosDelo
{
	/// <summary>
	/// Класс, содержащий основные SQL запросы приложения.
	/// </summary>
	public static class SqlQueriesCustom
	{
		/// <summary>
		/// Column list and base filter with SELECT left off and the WHERE clause left open, so a
		/// caller prefixes "SELECT " and appends " AND ..." conditions. ChildCount counts the
		/// IS_NODE = 0 rows whose ISN_HIGH_NODE points at this row.
		/// </summary>
		private const string _cDepartmentQueryFields = "   (SELECT COUNT(*) FROM DEPARTMENT WHERE ISN_HIGH_NODE = DEP.ISN_NODE AND IS_NODE = 0) AS ChildCount,    CLASSIF_NAME, ISN_NODE, ISN_HIGH_NODE, DUE, START_DATE, END_DATE, DELETED, DEPARTMENT_DUE, DEPARTMENT_INDEX, IS_NODE FROM " +
			"    DEPARTMENT DEP WHERE    IS_NODE = 0 AND ISN_HIGH_NODE IS NOT NULL";

		/// <summary>
		/// Получить список подразделений, без номенклатуры.
		/// </summary>
		/// <returns></returns>
		public static List<DepartmentModel> GetDepartments(bool loadNomencl = false)
		{
			// Same columns and filter as _cDepartmentQueryFields, written out with ORDER BY
			// CLASSIF_NAME so the list comes back sorted by name. Rows with a null ISN_HIGH_NODE
			// are left out.
			string query =
				"SELECT " +
				"   (SELECT COUNT(*) FROM DEPARTMENT WHERE ISN_HIGH_NODE = DEP.ISN_NODE AND IS_NODE = 0) AS ChildCount," +
				"   CLASSIF_NAME, ISN_NODE, ISN_HIGH_NODE, DUE, START_DATE, END_DATE, DELETED, DEPARTMENT_DUE, DEPARTMENT_INDEX, IS_NODE" +
				" FROM " +
				"   DEPARTMENT DEP" +
				" WHERE " +
				"   IS_NODE = 0 AND ISN_HIGH_NODE IS NOT NULL" +
				" ORDER BY CLASSIF_NAME";
			DataTable dt = SqlQueries.ExecQuery(query);
			// With no rows an empty list is returned, so callers never receive null.
			if (dt.Rows.Count == 0)
			{
				return new List<DepartmentModel>();
			}
			return RecordsetToDepList(dt, loadNomencl);
		}

		/// <summary>
		/// Получить DEPARTMENT_INDEX для подразделения по DUE.
		/// </summary>
		/// <returns></returns>
		public static string GetDepartmentsIndexByDue(string due)
		{
			// Doubling single quotes keeps a DUE that contains an apostrophe inside the literal. A
			// null due makes the condition DUE = ''.
			string query = "SELECT DEPARTMENT_INDEX from DEPARTMENT where DUE = '" + due?.Replace("'", "''") + "'";

			object rez = SqlQueries.ExecuteScalar(query);

			// A missing row or a DBNull value both come back as an empty string rather than null.
			return Convert.ToString(rez)?.Trim() ?? string.Empty;
		}

		/// <summary>
		/// Получить подразделения по ISN_NODE.
		/// </summary>
		/// <returns></returns>
		public static DepartmentModel GetDepartmentByISN(int isn, bool loadNomencl = false)
		{
			// The ISN filter is added after the base conditions. An ISN whose row has IS_NODE
			// other than 0 or a null parent therefore yields null, the same as an unknown ISN.
			string query = $"SELECT {_cDepartmentQueryFields} AND ISN_NODE = {isn} ";
			DataTable dt = SqlQueries.ExecQuery(query);
			if (dt.Rows.Count == 0) return null;
			List<DepartmentModel> res = RecordsetToDepList(dt, loadNomencl);
			if (res.Count > 0) return res[0];
			return null;
		}

		/// <summary>
		/// Turns each row into a DepartmentModel in row order. Convert.ToInt32 throws on DBNull, so
		/// ISN_NODE, ISN_HIGH_NODE, DELETED, ChildCount and IS_NODE must be non-null in every row.
		/// </summary>
		private static List<DepartmentModel> RecordsetToDepList(DataTable dt, bool loadNomencl = false)
		{
			List<DepartmentModel> rezList = new List<DepartmentModel>();

			foreach (DataRow dr in dt.Rows)
			{
				DateTime? startDate = null;

				// A date stays null when the column holds DBNull or any value that is not a
				// DateTime.
				if (dr["START_DATE"] is DateTime sdt) startDate = sdt;

				DateTime? endDate = null;

				if (dr["END_DATE"] is DateTime edt) endDate = edt;

				// DELETED equal to 1 sets the archive flag and any other value clears it. A
				// ChildCount of one or more marks the department as having children.
				DepartmentModel mod = new DepartmentModel
					(
					Convert.ToString(dr["CLASSIF_NAME"]),            //наименование
					Convert.ToInt32(dr["ISN_NODE"]),                 //идентификатор узла
					Convert.ToInt32(dr["ISN_HIGH_NODE"]),            //идентификатор узла вышестоящей записи (parent)
					Convert.ToString(dr["DUE"]),                     //DUE
					startDate,
					endDate,
					Convert.ToInt32(dr["DELETED"]) == 1,             //признак архивации
					Convert.ToString(dr["DEPARTMENT_DUE"]),
					Convert.ToInt32(dr["ChildCount"]) > 0,
					Convert.ToString(dr["DEPARTMENT_INDEX"]),
					Convert.ToInt32(dr["IS_NODE"])
					);

				// With loadNomencl set, one extra query runs per department row.
				if (loadNomencl)
					mod.NomenclList = GetNomenclListForDepartment(mod.DUE);
				rezList.Add(mod);
			}
			return rezList;
		}

		/// <summary>
		/// Получить подразделения для номенклатуры.
		/// </summary>
		/// <returns></returns>
		public static List<DepartmentModel> GetDepartmentsForNomencls(string[] cardDues, bool loadNomencl = false)
		{
			// Формирование параметра с фильтром по требуемым подразделениям
			string sqlParams = "(" + string.Join(", ", cardDues.Select(QuoteDueLiteral)) + ")";

			// For cardDues { "'A'", " B " } the condition becomes " AND DEPARTMENT_DUE in ('A',
			// 'B')", because QuoteDueLiteral trims each value and quotes it once.
			string extraCondition = " AND ";
			extraCondition += "DEPARTMENT_DUE in " + sqlParams;

			string query =
				"SELECT " +
				"   (SELECT COUNT(*) FROM DEPARTMENT WHERE ISN_HIGH_NODE = DEP.ISN_NODE AND IS_NODE = 0) AS ChildCount," +
				"   CLASSIF_NAME, ISN_NODE, ISN_HIGH_NODE, DUE, START_DATE, END_DATE, DELETED, DEPARTMENT_DUE, DEPARTMENT_INDEX, IS_NODE" +
				" FROM " +
				"   DEPARTMENT DEP" +
				" WHERE " +
				"   IS_NODE = 0 AND ISN_HIGH_NODE IS NOT NULL " + extraCondition;
			DataTable dt = SqlQueries.ExecQuery(query);
			if (dt.Rows.Count == 0)
			{
				return new List<DepartmentModel>();
			}

			// Получить подразделения, удовлетворяющие условия
			List<DepartmentModel> resultList = RecordsetToDepList(dt, loadNomencl);
			// Only the directly matched departments get EST_PRAVO set. Parents added by the climb
			// below are not touched here.
			foreach (var dep in resultList)
				dep.EST_PRAVO = true;

			// foundParent first holds the per-department parent check and then decides whether
			// another pass of the climb runs.
			Boolean foundParent;
			string higherNodes = string.Empty;

			// Цикл подъема - убираем найденные высшие подразделения
			do
			{
				// Формируем список найденных высших подразделений
				foreach (var dep in resultList)
				{
					// An ISN_HIGH_NODE of 0 counts as having no parent. Each department whose
					// parent is not yet in resultList adds that parent ISN to a comma list.
					if (dep.ISN_HIGH_NODE != 0)
					{
						// Siblings with the same missing parent add its ISN more than once, for
						// example "5,5,". The IN list still returns that parent only once.
						foundParent = resultList.Any(x => x.ISN_NODE == dep.ISN_HIGH_NODE);
						if (!foundParent)
							higherNodes += dep.ISN_HIGH_NODE.ToString() + ",";
					}
				}

				if (higherNodes != string.Empty)
				{
					// идем по родительским подразделениям: добираем недостающие
					higherNodes = higherNodes.Remove(higherNodes.Length - 1);
					query =
						"SELECT " +
						"   (SELECT COUNT(*) FROM DEPARTMENT WHERE ISN_HIGH_NODE = DEP.ISN_NODE AND IS_NODE = 0) AS ChildCount," +
						"   CLASSIF_NAME, ISN_NODE, ISN_HIGH_NODE, DUE, START_DATE, END_DATE, DELETED, DEPARTMENT_DUE, DEPARTMENT_INDEX, IS_NODE" +
						" FROM " +
						"   DEPARTMENT DEP" +
						" WHERE " +
						"   IS_NODE = 0 AND ISN_HIGH_NODE IS NOT NULL" +
						" AND ISN_NODE in (" + higherNodes + ")";
					DataTable dt2 = SqlQueries.ExecQuery(query);
					// If none of the requested parents come back, for example because the parent
					// is a node row with IS_NODE = 1, the climb stops and the departments already
					// found are kept.
					if (dt2.Rows.Count == 0)
					{
						break;
					}
					// Fetched parents are appended and checked again on the next pass. Example: A
					// and B under 5, and 5 under 1. Pass one fetches 5, pass two fetches 1, and
					// the loop ends when every parent is present or 0.
					List<DepartmentModel> resultList2 = RecordsetToDepList(dt2, loadNomencl);
					resultList.AddRange(resultList2);
					foundParent = true;
				}
				else
					foundParent = false;
				// Cleared so the next pass collects only the parents that are still missing.
				higherNodes = string.Empty;
			} while (foundParent);

			// Отсортируем подразделения по названиям
			return resultList.OrderBy(x => x.CLASSIF_NAME).ToList();
		}

		/// <summary>
		/// Формирует строковый литерал SQL для DUE (допускается значение как в кавычках, так и без них).
		/// </summary>
		private static string QuoteDueLiteral(string due)
		{
			// " 'X' " is trimmed to "'X'", its outer quotes are removed and it is re-quoted as
			// 'X'. The value O'K becomes 'O''K', and null becomes ''. A single quote character on
			// its own is too short to strip, so it becomes ''''.
			string value = due?.Trim() ?? string.Empty;
			if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
				value = value.Substring(1, value.Length - 2);
			return "'" + value.Replace("'", "''") + "'";
		}

		/// <summary>
		/// Возвращает номенклатуру определённого подразделения.
		/// </summary>
		/// <param name="due">DUE подразделения</param>
		/// <returns></returns>
		public static List<NomenclDeloModel> GetNomenclListForDepartment(string due)
		{
			List<NomenclDeloModel> rezult = new List<NomenclDeloModel>();
			// A null or empty DUE returns an empty list without querying.
			if (string.IsNullOrEmpty(due)) return rezult;

			string query = @"select * from nomenkl_cl where nomenkl_cl.due='" + due.Replace("'", "''") + "'";

			DataTable dt = SqlQueries.ExecQuery(query);

			foreach (DataRow dr in dt.Rows)
			{
				// END_YEAR stays null on DBNull. The empty catch also leaves it null when
				// conversion fails or the column is absent.
				int? endYear = null;
				try
				{
					if (!(dr["END_YEAR"] is DBNull))
						endYear = Convert.ToInt32(dr["END_YEAR"]);
				}
				catch { }

				int? eDocument = null;
				// E_DOCUMENT is read only when DeloDbMainVersion is at least 16. Otherwise
				// eDocument stays null without touching the column.
				if (EosDeloVariables.DeloDbMainVersion >= 16)
				{
					try
					{
						if (!(dr["E_DOCUMENT"] is DBNull))
							eDocument = Convert.ToInt32(dr["E_DOCUMENT"]);
					}
					catch { }
				}

				// ARCH_FLAG defaults to 0 when the value is DBNull or unreadable.
				int archFlag = 0;
				try
				{
					if (!(dr["ARCH_FLAG"] is DBNull))
						archFlag = Convert.ToInt32(dr["ARCH_FLAG"]);
				}
				catch { }

				// The remaining columns are converted directly, so DBNull in ISN_LCLASSIF,
				// YEAR_NUMBER or CLOSED throws.
				NomenclDeloModel mod = new NomenclDeloModel
					(
					Convert.ToInt32(dr["ISN_LCLASSIF"]),      //идентификатор узла
					Convert.ToString(dr["CLASSIF_NAME"]),     //наименование
					Convert.ToInt32(dr["YEAR_NUMBER"]),
					endYear,
					Convert.ToString(dr["DUE"]),
					Convert.ToString(dr["NOM_NUMBER"]),
					Convert.ToString(dr["SECURITY"]),
					eDocument,
					archFlag,
					Convert.ToString(dr["SHELF_LIFE"]),
					Convert.ToString(dr["NOTE"]),
					Convert.ToInt32(dr["CLOSED"]),
					Convert.ToString(dr["ARTICLE"])
					);
				rezult.Add(mod);
			}
			return rezult;
		}

		/// <summary>
		/// Получить номенклатуру дел по ISN_LCLASSIF.
		/// </summary>
		/// <param name="isn"></param>
		/// <returns></returns>
		public static NomenclDeloModel GetNomenclByISN(int isn)
		{
			// When no row matches, the parameterless model is returned instead of null.
			NomenclDeloModel rezult = new NomenclDeloModel();

			// The ISN is written as a quoted literal in the comparison with ISN_LCLASSIF.
			string query = $@"select * from nomenkl_cl where nomenkl_cl.ISN_LCLASSIF='{isn}'";

			DataTable dt = SqlQueries.ExecQuery(query);

			if (dt.Rows.Count == 0) return rezult;
			DataRow dr = dt.Rows[0];

			int? endYear = null;
			try
			{
				if (!(dr["END_YEAR"] is DBNull))
					endYear = Convert.ToInt32(dr["END_YEAR"]);
			}
			catch { }

			int? eDocument = null;
			if (EosDeloVariables.DeloDbMainVersion >= 16)
			{
				try
				{
					if (!(dr["E_DOCUMENT"] is DBNull))
						eDocument = Convert.ToInt32(dr["E_DOCUMENT"]);
				}
				catch { }
			}

			int archFlag = 0;
			try
			{
				if (!(dr["ARCH_FLAG"] is DBNull))
					archFlag = Convert.ToInt32(dr["ARCH_FLAG"]);
			}
			catch { }

			rezult = new NomenclDeloModel
				(
				Convert.ToInt32(dr["ISN_LCLASSIF"]),    //идентификатор узла
				Convert.ToString(dr["CLASSIF_NAME"]),     //наименование
				Convert.ToInt32(dr["YEAR_NUMBER"]),
				endYear,
				Convert.ToString(dr["DUE"]),
				Convert.ToString(dr["NOM_NUMBER"]),
				Convert.ToString(dr["SECURITY"]),
				eDocument,
				archFlag,
				Convert.ToString(dr["SHELF_LIFE"]),
				Convert.ToString(dr["NOTE"]),
				Convert.ToInt32(dr["CLOSED"]),
				Convert.ToString(dr["ARTICLE"])
				);

			return rezult;
		}

		/// <summary>
		/// Loads the registration cards filed under one nomenclature entry (JOURNAL rows with
		/// OWNER_FLAG = 1) and returns them ordered by NumInKeep. Each card gets a NumGroup shared
		/// with the cards it links to through REF_LINK.
		/// </summary>
		public static List<DocRcModel> GetDocRCsByNomenclISN(int isn)
		{
			List<DocRcModel> rezult = new List<DocRcModel>();

			// Without the additional property the query selects a literal null, so the NumInKeep
			// and InInvAnnotation columns always exist.
			string NumInKeepString = "null";
			string InInvAnnotationString = "null";

			// Each correspondent subquery must return one row. SQL Server uses TOP 1 and Oracle
			// appends rownum = 1, so each fragment is blanked for the other dialect. Every kind
			// other than ORACLE takes the TOP form.
			string topStr = " TOP 1 ";
			string rownum1 = " and rownum = 1 ";

			if (EosLogic.DatabaseType == DatabaseKind.ORACLE)
			{
				topStr = "";
			}
			else
			{
				rownum1 = "";
			}

			// When the additional property is registered in the database, its value is read
			// from AR_RC_VALUE as a subquery.
			if (AddPropsUtils.IsDpExistsInDb("NumInKeep"))
				NumInKeepString = " (SELECT numInKeep FROM AR_RC_VALUE WHERE ISN_RC = JOR.ISN_DOC) ";
			if (AddPropsUtils.IsDpExistsInDb("NoteInInven"))
				InInvAnnotationString = " (SELECT noteInInven FROM AR_RC_VALUE WHERE ISN_RC = JOR.ISN_DOC) ";


			// The Correspondent column depends on KIND_DOC. Kind 3 takes a signer's surname from
			// DEPARTMENT, kind 2 the citizen surname, kind 1 the organization name, and any other
			// kind gets null.
			string query = "SELECT "
				+ "  DISTINCT JOR.ISN_DOC, JOR.KIND_DOC, " + NumInKeepString + " as NumInKeep, "
				+ "  DR.FREE_NUM, DR.DOC_DATE, DR.ANNOTAT, DR.NOTE, "
				+ "  case "
				+ "      when JOR.KIND_DOC = 3 then "  //наше заявление
				+ "          (SELECT " + topStr + " Surname FROM DEPARTMENT "
				+ "join DOC_SIGN on DOC_SIGN.DUE_PERSON = DEPARTMENT.DUE "
				+ "where DOC_SIGN.ISN_DOC = DR.ISN_DOC " + rownum1 + ")"
				+ "      when JOR.KIND_DOC = 2 then "
				+ "          (SELECT " + topStr + " CITIZEN_SURNAME FROM CITIZEN WHERE ISN_CITIZEN = RL.ISN_CITIZEN " + rownum1 + ")"
				+ "      when JOR.KIND_DOC = 1 then "
				+ "          (SELECT " + topStr + " CLASSIF_NAME FROM ORGANIZ_CL WHERE DUE = RC.DUE_ORGANIZ " + rownum1 + ")"
				+ "  else "
				+ "      null "
				+ "  end AS Correspondent, SC.GRIF_NAME, DR.E_DOCUMENT, "

				+ @"  (SELECT COUNT(0) FROM REF_LINK WHERE ISN_REF_DOC = JOR.ISN_DOC) as RefDocNum, "
				+ @"  (SELECT COUNT(0) FROM REF_FILE WHERE ISN_REF_DOC = JOR.ISN_DOC) as RefFileNum, "
				+ @"  (SELECT COUNT(0) FROM REF_FILE RF WHERE ISN_REF_DOC = JOR.ISN_DOC AND NOT EXISTS(SELECT 1 FROM REF_FILE_EDS WHERE ISN_REF_FILE = RF.ISN_REF_FILE)) as NonECPFileCount, "
				+ "  " + InInvAnnotationString + " as InInvAnnotation,"
				+ " null as NumGroup"
				+ " FROM "
				+ "  JOURNAL JOR "
				+ "  left join DOC_RC DR on DR.ISN_DOC = JOR.ISN_DOC "
				+ "  left join REF_LETTER RL on RL.ISN_DOC_INP = JOR.ISN_DOC AND RL.ORDERNUM = 1 "
				+ "  left join REF_CORRESP RC on RC.ISN_DOC_INP = JOR.ISN_DOC AND RC.ORDERNUM = 1 AND RC.CORRESP_KIND=1"
				+ "  left join SECURITY_CL SC on SC.SECURLEVEL = DR.SECURLEVEL"
				+ " WHERE "
				+ $"  JOR.ISN_NOMENC = {isn} AND JOR.OWNER_FLAG = 1 "
				+ "ORDER BY "
				+ "  DR.DOC_DATE, JOR.KIND_DOC, DR.FREE_NUM";

			DataTable dt = SqlQueries.ExecQuery(query);

			if (dt.Rows.Count == 0)
				return rezult;

			// actionString and actionString2 collect column names and each row's values with their
			// runtime types. They are written to the log only if the try block fails.
			StringBuilder actionString = new StringBuilder();
			StringBuilder actionString2 = new StringBuilder();
			try
			{
				foreach (DataRow dr in dt.Rows)
				{
					int iRow = 1;
					foreach (object ob in dt.Columns)
					{
						actionString.Append(iRow.ToString() + ")" + (ob != null ? ob.ToString() : null) + "   ");
						iRow++;
					}
					actionString.AppendLine();

					int iRow2 = 1;
					foreach (var ob in dr.ItemArray)
					{
						actionString.Append(iRow2.ToString() + ")" + ob.ToString() + "(" + ob.GetType().Name + ")   ");
						iRow2++;
					}
					iRow = 1;
					iRow2 = 1;
					actionString.AppendLine();
				}

				foreach (DataRow dr in dt.Rows)
				{
					int? eDocument = null;
					try
					{
						// A DBNull E_DOCUMENT makes Convert throw. The empty catch then leaves
						// eDocument null.
						if (EosDeloVariables.DeloDbMainVersion >= 16)
							eDocument = Convert.ToInt32(dr["E_DOCUMENT"]);
					}
					catch { }

					int numInKeep = 0;
					try
					{
						var val = dr["NumInKeep"];
						// Only a decimal value is taken. Any other type, DBNull included, leaves
						// numInKeep at 0.
						if (val is decimal dval)
							numInKeep = Decimal.ToInt32(dval);
					}
					catch { }

					int? numGroup = null;
					try
					{
						object val = dr["NumGroup"];
						if (val is int ival)
							numGroup = ival;
					}
					catch { }

					int refDocNum = 0;
					int refFileNum = 0;
					int nonEcpFileCount = 0;
					if (dr["RefDocNum"].CheckOnNull())
						refDocNum = Convert.ToInt32(dr["RefDocNum"]);
					if (dr["RefFileNum"].CheckOnNull())
						refFileNum = Convert.ToInt32(dr["RefFileNum"]);
					if (dr["NonECPFileCount"].CheckOnNull())
						nonEcpFileCount = Convert.ToInt32(dr["NonECPFileCount"]);

					int docIsn = Convert.ToInt32(dr["ISN_DOC"]);
					int docKind = Convert.ToInt32(dr["KIND_DOC"]);
					// KIND_DOC is cast directly to RcType without checking that the value is
					// defined.
					RcType kind = (RcType)docKind;

					DocRcModel docModel = new DocRcModel
						(
						docIsn,
						kind,
						numInKeep,
						Convert.ToString(dr["FREE_NUM"]),
						Convert.ToDateTime(dr["DOC_DATE"]),
						Convert.ToString(dr["ANNOTAT"]),
						Convert.ToString(dr["Correspondent"]),
						Convert.ToString(dr["GRIF_NAME"]),
						eDocument,
						refDocNum,
						refFileNum,
						nonEcpFileCount,
						Convert.ToString(dr["InInvAnnotation"]),
						numGroup,
						Convert.ToString(dr["Note"])
						);
					rezult.Add(docModel);
				}

				int i = 0;

				// Sorting again in memory fixes the order that group numbers follow: date, then
				// kind, then number.
				rezult = rezult.OrderBy(x => x.DOC_DATE).ThenBy(x => x.DocKind).ThenBy(x => x.FREE_NUM).ToList();

				// Привязать обращения к заявлениям для показа группами документов
				// Проход по отсортированному списку: проверить, есть ли уже группа документа, если нет - назначить
				foreach (DocRcModel doc in rezult)
				{
					// i is the 1-based position in the sorted list. An ungrouped card takes its
					// position as the group number, and ungrouped cards it links to join that
					// group. Example: sorted [A, B, C] where A links to C gives A=1, C=1, B=2, and
					// C is then skipped.
					i++;
					if (!doc.NumGroup.HasValue)
					{
						doc.NumGroup = i;

						// Выбрать все присоединенные документы для документа
						DataTable dtSub = SqlQueries.ExecQuery($"SELECT ISN_LINKED_DOC FROM REF_LINK WHERE ISN_REF_DOC = {doc.Isn}");

						foreach (DataRow dr in dtSub.Rows)
						{
							int iRow = 1;
							foreach (object ob in dtSub.Columns)
							{
								actionString2.Append(iRow.ToString() + ")" + (ob != null ? ob.ToString() : null) + "   ");
								iRow++;
							}
							actionString2.AppendLine();

							int iRow2 = 1;
							foreach (var ob in dr.ItemArray)
							{
								actionString2.Append(iRow2.ToString() + ")" + ob.ToString() + "(" + ob.GetType().Name + ")   ");
								iRow2++;
							}
							iRow = 1;
							iRow2 = 1;
							actionString2.AppendLine();
						}

						// A card with no links keeps a group of its own.
						if (dtSub.Rows.Count == 0) continue;

						// среди документов с данным идентификатором
						foreach (DataRow dr in dtSub.Rows)
						{
							// Link rows with a null ISN_LINKED_DOC are skipped.
							if (!dr["ISN_LINKED_DOC"].CheckOnNull())
								continue;
							int subDocNum = Convert.ToInt32(dr["ISN_LINKED_DOC"]);
							foreach (var item in rezult)
							{
								if (item.Isn == subDocNum && !item.NumGroup.HasValue)
								{
									// не назначенные группам - назначить
									item.NumGroup = i;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{

				// The exception and both dumps are logged, then throw rethrows the original
				// exception to the caller.
				TraceLogger.Write(ex.ToString());
				TraceLogger.Write(actionString.ToString());
				TraceLogger.Write("2----------------------------");
				TraceLogger.Write(actionString2.ToString());
				TraceLogger.Write("end--------------------------");
				throw;
			}
			// LINQ OrderBy is stable, so cards with equal NumInKeep keep the date, kind and number
			// order.
			rezult = rezult.OrderBy(x => x.NumInKeep).ToList();

			return rezult;
		}

		/// <summary>
		/// Получить классификатор рубрик.
		/// </summary>
		/// <returns></returns>
		public static List<RubricModel> GetRubricsByPrefix(string prefix)
		{
			// Returns rubrics whose code starts with prefix. On MSSQL the prefix is matched as
			// given. On other databases both sides are lowercased so case does not matter. A null
			// prefix gives LIKE '%', which matches every code.
			List<RubricModel> rubList = new List<RubricModel>();
			try
			{
				string queryRub = "";
				if (EosLogic.DatabaseType == DatabaseKind.MSSQL)
					queryRub = $"SELECT RUBRIC_CODE, DELETED FROM RUBRIC_CL WHERE RUBRIC_CODE LIKE '{prefix?.Replace("'", "''")}%'";
				else
					queryRub = $"SELECT RUBRIC_CODE, DELETED FROM RUBRIC_CL WHERE LOWER(RUBRIC_CODE) LIKE '{prefix?.ToLower().Replace("'", "''")}%'";

				DataTable dt = SqlQueries.ExecQuery(queryRub);
				//заполняем коллекцию

				foreach (DataRow dr in dt.Rows)
					rubList.Add(new RubricModel(Convert.ToString(dr["RUBRIC_CODE"]), Convert.ToBoolean(dr["DELETED"])));
			}
			catch (Exception err)
			{
				// Errors are shown in a dialog, and the rows read so far are still returned.
				DialogFactory.ShowError(err.Message);
			}
			return rubList;
		}

		/// <summary>
		/// Picks the owner query from the card kind: REF_CORRESP.CORRESP_SIGN, the citizen surname,
		/// or a signer's surname. For any other RcType the query text stays empty.
		/// </summary>
		public static string GetRcOwner(RcType kind, int isn)
		{
			string query = "";
			switch (kind)
			{
				case RcType.Входящий:
					query = @"select CORRESP_SIGN as owner from REF_CORRESP " +
					$"left join DOC_RC on DOC_RC.ISN_DOC = REF_CORRESP.ISN_DOC_INP where DOC_RC.ISN_DOC={isn}";
					break;
				case RcType.Письмо:
					query = @"select CITIZEN_SURNAME from CITIZEN left join REF_LETTER on REF_LETTER.ISN_CITIZEN = CITIZEN.ISN_CITIZEN " +
					$"left join DOC_RC on DOC_RC.ISN_DOC = REF_LETTER.ISN_DOC_INP where DOC_RC.ISN_DOC={isn}";
					break;
				case RcType.Исходящий:
					query = @"select SURNAME as owner from DEPARTMENT left join DOC_SIGN on DOC_SIGN.DUE_PERSON = DEPARTMENT.DUE " +
					$"left join DOC_RC on DOC_RC.ISN_DOC = DOC_SIGN.ISN_DOC where DOC_RC.ISN_DOC={isn}";
					break;
			}

			object rez = SqlQueries.ExecuteScalar(query);

			string owner = Convert.ToString(rez)?.Trim() ?? string.Empty;

			// The trimmed owner text is limited to its first 300 characters.
			return owner.Length <= 300 ? owner : owner.Substring(0, 300);
		}

		public static DateTime GetSourceApproveTs(RcType kind, int isn)
		{
			// When there is no row or no DateTime value, the default DateTime is returned.
			DateTime rez = new DateTime();

			string query = "";
			// For Входящий the query returns CORRESP_DATE and DOC_DATE. Письмо and Исходящий
			// select only DOC_DATE.
			if (kind == RcType.Входящий)
			{
				query = @" select CORRESP_DATE as approveTs, DOC_RC.DOC_DATE from REF_CORRESP" +
				$" left join DOC_RC on DOC_RC.ISN_DOC = REF_CORRESP.ISN_DOC_INP where DOC_RC.ISN_DOC={isn}";
			}
			if (kind == RcType.Письмо || kind == RcType.Исходящий)
				query = $"select DOC_DATE as approveTs from DOC_RC where ISN_DOC={isn}";

			DataTable dt = SqlQueries.ExecQuery(query);

			if (dt.Rows.Count == 0) return rez;
			if (dt.Rows.Count > 0)
			{
				// For Other, CORRESP_DATE comes first and DOC_DATE is the fallback. Index 1 is
				// read only when column 0 is not a DateTime and the query has a second column.
				if (dt.Rows[0][0] is DateTime dt1) rez = dt1;
				else if (dt.Columns.Count > 1 && dt.Rows[0][1] is DateTime dt2) rez = dt2;
			}
			return rez;
		}

		public static int[] GetOrderedFilesIsns(int isn)
		{
			List<int> rez = new List<int>();
			// File ISNs come back ordered by ORDERNUM. A card without files yields an empty array.
			string query = $@"select ISN_REF_FILE from REF_FILE where ISN_REF_DOC={isn} order by ORDERNUM";
			DataTable dt = SqlQueries.ExecQuery(query);
			if (dt.Rows.Count == 0)
			{
				return rez.ToArray();
			}
			// The files' ISNs in their order, whatever numeric type the provider gives.
			foreach (DataRow dr in dt.Rows)
			{
				// Convert.ToInt32 accepts whatever numeric type the provider returns for the ISN.
				rez.Add(Convert.ToInt32(dr[0]));
			}
			return rez.ToArray();
		}

		public static string GetSystemUserName(int isn)
		{
			// Returns the trimmed oracle_id of the user, or an empty string when there is no row
			// or the value is null.
			object ret = SqlQueries.ExecuteScalar($@"select oracle_id from user_cl where ISN_LCLASSIF={isn}");
			return Convert.ToString(ret)?.Trim() ?? string.Empty;
		}

		/// <summary>
		/// Получить типы подписей.
		/// </summary>
		/// <returns></returns>
		public static string[] GetSignKinds()
		{
			List<string> rez = new List<string>();
			try
			{
				// Sign kind names are returned in weight order. DBNull and other non-string values
				// are skipped, and errors are logged so the names read so far are still returned.
				DataTable dt = SqlQueries.ExecQuery(@"SELECT classif_name from sign_kind_cl order by weight");

				if (dt.Rows.Count > 0)
				{
					foreach (DataRow dr in dt.Rows)
					{
						var res = dr[0] as string;
						if (res != null) rez.Add(res.Trim());
					}
				}
			}
			catch (Exception ex)
			{
				TraceLogger.Write($@"{ex.Message} [GetSignKinds]");
			}
			return rez.ToArray();
		}

		/// <summary>
		/// Получить полное наименование подразделения из классификатора подразделения по due подразделения.
		/// </summary>
		/// <param name="dueCode"></param>
		/// <returns></returns>
		public static string GetDepartmentNameByDueCode(string dueCode)
		{
			// Returns the trimmed department name, or an empty string when the DUE is unknown.
			object ret = SqlQueries.ExecuteScalar(@"SELECT classif_name from DEPARTMENT where DUE='" + dueCode?.Replace("'", "''") + "'");
			return Convert.ToString(ret)?.Trim() ?? string.Empty;
		}

		/// <summary>
		/// If the department row has a non-empty DUE_LINK_ORGANIZ, the linked organization's name
		/// is returned. Otherwise GetDepas walks the parrent chain, and when that yields an empty
		/// string the first DELO_OWNER name is used.
		/// </summary>
		public static string GetSomeFun(int isn, dynamic parrent)
		{
			DataTable dt = SqlQueries.ExecQuery(
				$"select DUE_LINK_ORGANIZ " +
				$"from DEPARTMENT where ISN_NODE ={isn} " +
				$"and DUE_LINK_ORGANIZ <> ''" +
				$"and not DUE_LINK_ORGANIZ is null");
			if (dt.Rows.Count > 0)
			{
				dt = SqlQueries.ExecQuery(
					$"select ORGANIZ_CL.CLASSIF_NAME " +
					$"from ORGANIZ_CL " +
					$"left join DEPARTMENT on ORGANIZ_CL.DUE = DEPARTMENT.DUE_LINK_ORGANIZ " +
					$"where DEPARTMENT.ISN_NODE ={isn}");
				if (dt.Rows.Count > 0)
				{
					// DBNull.ToString() gives an empty string, so a null organization name also
					// returns empty.
					return dt.Rows[0][0].ToString();
				}
				else { return string.Empty; }
			}
			else
			{
				string fun = "";
				if (CheckOnNull(parrent))
				{
					fun = GetDepas(parrent);
				}

				if (fun == "")
				{
					dt = SqlQueries.ExecQuery($@"select NAME from DELO_OWNER");
					if (dt.Rows.Count > 0)
						return dt.Rows[0][0].ToString();
				}
				else
					return fun;
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns organiz.Names from the nearest object in the Parent chain whose organiz is
		/// non-null. The walk stops with an empty string when a Parent or its isn is null. Dynamic
		/// binding throws at run time if a member is absent.
		/// </summary>
		private static string GetDepas(dynamic parrent)
		{
			if (CheckOnNull(parrent.organiz))
			{
				return parrent.organiz.Names;
			}
			else if (CheckOnNull(parrent.Parent) && CheckOnNull(parrent.Parent.isn))
			{
				return GetDepas(parrent.Parent);
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns true for any value other than null and DBNull.
		/// </summary>
		public static bool CheckOnNull(dynamic value)
		{
			if (value == null) return false;
			if (value is DBNull) return false;
			return true;
		}

		/// <summary>
		/// Returns the ISN of the sign kind with this exact name. A missing row, a DBNull value
		/// that converts to "", or text that is not an integer all give null.
		/// </summary>
		public static int? GetEdsTypeIsnByName(string name)
		{
			string query = "SELECT ISN_LCLASSIF FROM SIGN_KIND_CL where CLASSIF_NAME = '" + name?.Replace("'", "''") + "'";

			DataTable dt = SqlQueries.ExecQuery(query);

			if (dt.Rows.Count == 0) return null;
			try
			{
				string strTemp = Convert.ToString(dt.Rows[0][0]);
				bool parseResult;
				int iResult;

				parseResult = Int32.TryParse(strTemp, out iResult);

				if (parseResult)
					return iResult;
				return null;
			}
			catch
			{
				return null;
			}
		}
	}
}
