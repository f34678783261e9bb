/*
 * Saves a citizen record by running the save_citizen_web stored procedure through ADODB.
 * SAVE_CITIZEN_WEB takes the command from HeadWrapper.HeadLink and adds one PG.Get parameter for
 * each argument. It then executes the command and passes its outcome to _ProcessErrorEx. Last, it
 * copies the procedure's aIsn output back into the caller's variable.
 */
using ADODB;
using EApi;
using System;
using System.Linq;
using DeloProvider;

namespace DeloProvider
{
    public static partial class StoredProcs
    {
		/// <summary>
		/// aIsn is passed by ref, so the caller's value is sent in and is then replaced with
		/// whatever value the procedure leaves in its aIsn parameter.
		/// </summary>
		public static void SAVE_CITIZEN_WEB(string aOper, ref int aIsn, string aSurname, string aZipCode, string aCity, string aAddress, string aDue_region, string aIsn_Addr_Category, string aCitstatusCl_Due, string aEmail, string aPhone, string aNote, string aInn, string aSnils, int? aSex, string aSeries, string aNPasport, string aGiven)
		{
			CheckHead();			
			var proc = HeadWrapper.HeadLink.GetProc("save_citizen_web");
			proc.Parameters.Append(PG.Get(proc, "aOper", DataTypeEnum.adVarChar, 3, aOper, ParameterDirectionEnum.adParamInputOutput));
			proc.Parameters.Append(PG.Get(proc, "aIsn", DataTypeEnum.adInteger, 4, aIsn, ParameterDirectionEnum.adParamInputOutput));
			proc.Parameters.Append(PG.Get(proc, "aSurname", DataTypeEnum.adVarChar, 64, aSurname));
			proc.Parameters.Append(PG.Get(proc, "aZipCode", DataTypeEnum.adChar, 12, aZipCode));
			proc.Parameters.Append(PG.Get(proc, "aCity", DataTypeEnum.adVarChar, 255, aCity));
			proc.Parameters.Append(PG.Get(proc, "aAddress", DataTypeEnum.adVarChar, 255, aAddress));
			proc.Parameters.Append(PG.Get(proc, "aDue_region", DataTypeEnum.adVarChar, 48, aDue_region));
			proc.Parameters.Append(PG.Get(proc, "aIsn_Addr_Category", DataTypeEnum.adInteger, 4, aIsn_Addr_Category));
			proc.Parameters.Append(PG.Get(proc, "aCitstatusCl_Due", DataTypeEnum.adVarChar, 48, aCitstatusCl_Due));
			proc.Parameters.Append(PG.Get(proc, "aEmail", DataTypeEnum.adVarChar, 64, aEmail));
			proc.Parameters.Append(PG.Get(proc, "aPhone", DataTypeEnum.adVarChar, 64, aPhone));
			proc.Parameters.Append(PG.Get(proc, "aNote", DataTypeEnum.adVarChar, 255, aNote));
			proc.Parameters.Append(PG.Get(proc, "aInn", DataTypeEnum.adVarChar, 64, aInn));
			proc.Parameters.Append(PG.Get(proc, "aSnils", DataTypeEnum.adVarChar, 14, aSnils));
			proc.Parameters.Append(PG.Get(proc, "aSex", DataTypeEnum.adSmallInt, 4, aSex));
			proc.Parameters.Append(PG.Get(proc, "aSeries", DataTypeEnum.adVarChar, 64, aSeries));
			proc.Parameters.Append(PG.Get(proc, "aNPasport", DataTypeEnum.adVarChar, 64, aNPasport));
			proc.Parameters.Append(PG.Get(proc, "aGiven", DataTypeEnum.adVarChar, 255, aGiven));

			HeadWrapper.HeadLink.ExecuteProc(proc);
			// Errors are handled before aIsn is read, so the caller's aIsn is overwritten only
			// when _ProcessErrorEx returns normally.
			_ProcessErrorEx("SAVE_CITIZEN_WEB");
			// Convert.ToInt32 yields 0 for a null Value but throws InvalidCastException for
			// DBNull.
			aIsn = Convert.ToInt32(proc.Parameters["aIsn"].Value);
		}

	}
}
