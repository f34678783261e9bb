/*
 * Saves a citizen record by running the stored procedure save_citizen_web inside Task.Run, so the
 * synchronous ADODB call runs on a thread-pool thread. The parameters are appended with declared
 * types and sizes, and the procedure is executed through the shared HeadWrapper.HeadLink.
 * ThrowExceptionIfError then runs. The two input/output parameters, aOper and aIsn, are read back
 * and returned together in a SaveCitizenWebResult.
 */
using System;
using System.Threading.Tasks;
using EApi;

namespace DeloProvider
{
	public static partial class AsyncStoredProcs
	{
		/// <summary>
		/// Сохранение гражданина
		/// </summary>
		public async static Task<SaveCitizenWebResult> SaveCitizenWebAsync(string aOper, string aSurname, string aZipCode, string aCity, string aAddress, string aDue_region, string aIsn_Addr_Category, string aCitstatusCl_Due, string aEmail, string aPhone, string aNote, string aInn, string aSnils, int? aSex, string aSeries, string aNPasport, string aGiven)
		{
			return await Task.Run<SaveCitizenWebResult>(() =>
			{
				// The identifier is always sent as 0, and the value the caller gets is whatever
				// the procedure leaves in this input/output parameter after execution.
				var aIsn = 0;
				var proc = HeadWrapper.HeadLink.GetProc("save_citizen_web");
				// aOper is both sent and read back, with its size declared as 3 characters; its
				// returned value becomes the first field of the result.
				proc.Parameters.Append(PG.Get(proc, "aOper", ADODB.DataTypeEnum.adVarChar, 3, aOper, ADODB.ParameterDirectionEnum.adParamInputOutput));
				proc.Parameters.Append(PG.Get(proc, "aIsn", ADODB.DataTypeEnum.adInteger, 4, aIsn, ADODB.ParameterDirectionEnum.adParamInputOutput));
				proc.Parameters.Append(PG.Get(proc, "aSurname", ADODB.DataTypeEnum.adVarChar, 64, aSurname));
				proc.Parameters.Append(PG.Get(proc, "aZipCode", ADODB.DataTypeEnum.adChar, 12, aZipCode));
				proc.Parameters.Append(PG.Get(proc, "aCity", ADODB.DataTypeEnum.adVarChar, 255, aCity));
				proc.Parameters.Append(PG.Get(proc, "aAddress", ADODB.DataTypeEnum.adVarChar, 255, aAddress));
				proc.Parameters.Append(PG.Get(proc, "aDue_region", ADODB.DataTypeEnum.adVarChar, 48, aDue_region));
				proc.Parameters.Append(PG.Get(proc, "aIsn_Addr_Category", ADODB.DataTypeEnum.adInteger, 4, aIsn_Addr_Category));
				proc.Parameters.Append(PG.Get(proc, "aCitstatusCl_Due", ADODB.DataTypeEnum.adVarChar, 48, aCitstatusCl_Due));
				proc.Parameters.Append(PG.Get(proc, "aEmail", ADODB.DataTypeEnum.adVarChar, 64, aEmail));
				proc.Parameters.Append(PG.Get(proc, "aPhone", ADODB.DataTypeEnum.adVarChar, 64, aPhone));
				proc.Parameters.Append(PG.Get(proc, "aNote", ADODB.DataTypeEnum.adVarChar, 255, aNote));
				proc.Parameters.Append(PG.Get(proc, "aInn", ADODB.DataTypeEnum.adVarChar, 64, aInn));
				proc.Parameters.Append(PG.Get(proc, "aSnils", ADODB.DataTypeEnum.adVarChar, 14, aSnils));
				proc.Parameters.Append(PG.Get(proc, "aSex", ADODB.DataTypeEnum.adSmallInt, 4, aSex));
				proc.Parameters.Append(PG.Get(proc, "aSeries", ADODB.DataTypeEnum.adVarChar, 64, aSeries));
				proc.Parameters.Append(PG.Get(proc, "aNPasport", ADODB.DataTypeEnum.adVarChar, 64, aNPasport));
				proc.Parameters.Append(PG.Get(proc, "aGiven", ADODB.DataTypeEnum.adVarChar, 255, aGiven));
				HeadWrapper.HeadLink.ExecuteProc(proc);
				// The error check runs after execution and before any output is converted, so
				// outputs are only read once it has returned without throwing.
				ThrowExceptionIfError(nameof(SaveCitizenWebAsync));
				string retOper = System.Convert.ToString(proc.Parameters["aOper"].Value);
				// Convert.ToInt32 throws if aIsn comes back as DBNull, whereas the aOper
				// conversion above turns DBNull into an empty string.
				int retIsn = System.Convert.ToInt32(proc.Parameters["aIsn"].Value);
				return new SaveCitizenWebResult(retOper, retIsn);
			});
			
		}
	}
}
