/*
 * Two methods run the SAVE_ORGANIZ_WEB stored procedure through ADODB inside Task.Run. Each one
 * builds the same parameter list from the caller's values, executes the command and calls
 * ThrowExceptionIfError. It then reads back the aIsn and aDue output values. The methods differ
 * only in the name passed to ThrowExceptionIfError and in the result shape: the Obsolete one
 * returns a Tuple of int and string, the other a SaveOrganizWebResult holding the same two values.
 * Within one call, fetching the command, binding, executing and reading the outputs all happen in
 * one task body, in that order.
 */
using System;
using System.Data.OleDb;
using System.Linq;
using System.Threading.Tasks;

namespace DeloProvider
{
    /// <summary>
    /// Асинхронные версии вызовов хранимых процедур Дело.
    /// </summary>
    public static partial class AsyncStoredProcs
    {
        /// <summary>
        /// Асинхронная сохранение организации.
        /// </summary>
        [Obsolete]
        public static async Task<Tuple<int, string>> SaveOrganizWebAsync(
            string aOper, object aHighNode, object aClassifName, object zipCode, object city,
            object address, object aFullname, object aOkpo, object inn, object aDue_region,
            object email, object aMailForAll, object aIsnAddrCategory, object note)
        {
            // Task.Run moves the blocking ADODB work off the caller's thread. Any exception thrown
            // inside the lambda surfaces at the caller's await.
            return await Task.Run(
                () =>
                {
                    // aIsn starts at 0 and aDue at null. These become the initial values of the
                    // input-output parameters and are replaced by the procedure's output after
                    // execution.
                    int aIsn = 0;
                    string aDue = null;
                    ADODB.Command proc = HeadWrapper.HeadLink.GetProc("SAVE_ORGANIZ_WEB");
                    // Parameters are appended with the same names, order, types and sizes in both
                    // methods, so a change to one list has to be repeated in the other. aOper is
                    // input-output with a size of 3.
                    proc.Parameters.Append(PG.Get<string>(proc, "aOper", ADODB.DataTypeEnum.adVarChar, 3, aOper, ADODB.ParameterDirectionEnum.adParamInputOutput));
                    proc.Parameters.Append(PG.Get<int>(proc, "aIsn", ADODB.DataTypeEnum.adInteger, 4, aIsn, ADODB.ParameterDirectionEnum.adParamInputOutput));
                    proc.Parameters.Append(PG.Get<string>(proc, "aDue", ADODB.DataTypeEnum.adVarChar, 48, aDue, ADODB.ParameterDirectionEnum.adParamInputOutput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aHighNode", ADODB.DataTypeEnum.adVarChar, 48, aHighNode, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aClassifName", ADODB.DataTypeEnum.adVarChar, 255, aClassifName, ADODB.ParameterDirectionEnum.adParamInput));
                    // aZipCode is the only fixed-length adChar parameter; every other text input
                    // is adVarChar.
                    proc.Parameters.Append(PG.Get<object>(proc, "aZipCode", ADODB.DataTypeEnum.adChar, 12, zipCode, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aCity", ADODB.DataTypeEnum.adVarChar, 255, city, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aAddress", ADODB.DataTypeEnum.adVarChar, 255, address, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aFullname", ADODB.DataTypeEnum.adVarChar, 255, aFullname, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aOkpo", ADODB.DataTypeEnum.adVarChar, 8, aOkpo, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aInn", ADODB.DataTypeEnum.adVarChar, 64, inn, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aDue_region", ADODB.DataTypeEnum.adVarChar, 48, aDue_region, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aEmail", ADODB.DataTypeEnum.adVarChar, 64, email, ADODB.ParameterDirectionEnum.adParamInput));
                    // aMailForAll and aIsnAddrCategory are typed object but bound as 4-byte
                    // adInteger, so callers must pass values the provider can treat as integers.
                    proc.Parameters.Append(PG.Get<object>(proc, "aMailForAll", ADODB.DataTypeEnum.adInteger, 4, aMailForAll, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aIsnAddrCategory", ADODB.DataTypeEnum.adInteger, 4, aIsnAddrCategory, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aNote", ADODB.DataTypeEnum.adVarChar, 255, note, ADODB.ParameterDirectionEnum.adParamInput));

                    // ThrowExceptionIfError runs right after execution and before the outputs are
                    // read, so if it throws, no result is built.
                    HeadWrapper.HeadLink.ExecuteProc(proc); ThrowExceptionIfError("SaveOrganizWebAsync");
                    // Convert.ToInt32 throws InvalidCastException if aIsn comes back as DBNull. By
                    // contrast, Convert.ToString turns a DBNull aDue into an empty string rather
                    // than null.
                    aIsn = Convert.ToInt32(proc.Parameters["aIsn"].Value);
                    aDue = Convert.ToString(proc.Parameters["aDue"].Value);
                    return Tuple.Create(aIsn, aDue);
                });
        }
        /// <summary>
        /// Performs the same procedure call as SaveOrganizWebAsync but is not marked Obsolete. It
        /// returns a SaveOrganizWebResult built from aIsn and aDue instead of a Tuple.
        /// </summary>
        public static async Task<SaveOrganizWebResult> SaveOrganizWebNewAsync(
            string aOper, object aHighNode, object aClassifName, object zipCode, object city,
            object address, object aFullname, object aOkpo, object inn, object aDue_region,
            object email, object aMailForAll, object aIsnAddrCategory, object note)
        {
            return await Task.Run(
                () =>
                {
                    // As in the Obsolete method, 0 and null are only initial values for the
                    // input-output parameters.
                    int aIsn = 0;
                    string aDue = null;
                    ADODB.Command proc = HeadWrapper.HeadLink.GetProc("SAVE_ORGANIZ_WEB");
                    // This parameter list repeats the Obsolete method's list entry for entry,
                    // including aZipCode as adChar and the two integer-typed object inputs.
                    proc.Parameters.Append(PG.Get<string>(proc, "aOper", ADODB.DataTypeEnum.adVarChar, 3, aOper, ADODB.ParameterDirectionEnum.adParamInputOutput));
                    proc.Parameters.Append(PG.Get<int>(proc, "aIsn", ADODB.DataTypeEnum.adInteger, 4, aIsn, ADODB.ParameterDirectionEnum.adParamInputOutput));
                    proc.Parameters.Append(PG.Get<string>(proc, "aDue", ADODB.DataTypeEnum.adVarChar, 48, aDue, ADODB.ParameterDirectionEnum.adParamInputOutput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aHighNode", ADODB.DataTypeEnum.adVarChar, 48, aHighNode, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aClassifName", ADODB.DataTypeEnum.adVarChar, 255, aClassifName, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aZipCode", ADODB.DataTypeEnum.adChar, 12, zipCode, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aCity", ADODB.DataTypeEnum.adVarChar, 255, city, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aAddress", ADODB.DataTypeEnum.adVarChar, 255, address, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aFullname", ADODB.DataTypeEnum.adVarChar, 255, aFullname, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aOkpo", ADODB.DataTypeEnum.adVarChar, 8, aOkpo, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aInn", ADODB.DataTypeEnum.adVarChar, 64, inn, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aDue_region", ADODB.DataTypeEnum.adVarChar, 48, aDue_region, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aEmail", ADODB.DataTypeEnum.adVarChar, 64, email, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aMailForAll", ADODB.DataTypeEnum.adInteger, 4, aMailForAll, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aIsnAddrCategory", ADODB.DataTypeEnum.adInteger, 4, aIsnAddrCategory, ADODB.ParameterDirectionEnum.adParamInput));
                    proc.Parameters.Append(PG.Get<object>(proc, "aNote", ADODB.DataTypeEnum.adVarChar, 255, note, ADODB.ParameterDirectionEnum.adParamInput));

                    // The name passed here differs from the Obsolete method's, which is the only
                    // way the two calls report errors differently.
                    HeadWrapper.HeadLink.ExecuteProc(proc); ThrowExceptionIfError("SaveOrganizWebNewAsync");
                    aIsn = Convert.ToInt32(proc.Parameters["aIsn"].Value);
                    aDue = Convert.ToString(proc.Parameters["aDue"].Value);
                    // The same DBNull rules apply: a null aIsn throws, while a null aDue becomes
                    // an empty string in the result.
                    return new SaveOrganizWebResult(aIsn, aDue);
                });
        }
    }
}
