/*
 * Updates a record through the "edit_rc" stored procedure. It appends one ADO parameter per
 * procedure argument, taking most values from the given EditableRc_Wr, sends the rest as database
 * NULL, runs the command through HeadWrapper.HeadLink, and then calls the shared error check.
 * Nothing is returned to the caller.
 */
using System;
using ADODB;

namespace DeloProvider {
    public static partial class AsyncStoredProcs {
        public static void EditRcAsync(EditableRc_Wr rc) {
            // The command comes from HeadLink, so it uses whatever connection that object holds;
            // every parameter below is built against this same command.
            Command proc = HeadWrapper.HeadLink.GetProc("edit_rc");
            // ADO binds parameters by position unless NamedParameters is set, so this append order
            // must match the procedure's argument list. Moving or dropping a line would shift
            // every later value into the wrong argument.
            proc.Parameters.Append(PG.Get(proc, "aIsn", DataTypeEnum.adInteger, 4, rc.aIsn));
            // Arguments built from System.Convert.DBNull are always sent as NULL, whatever the
            // fields of rc hold.
            proc.Parameters.Append(PG.Get<object>(proc, "aDueCard", DataTypeEnum.adVarChar, 48, System.Convert.DBNull, ParameterDirectionEnum.adParamInput));
            proc.Parameters.Append(PG.Get<object>(proc, "aIsnCab", DataTypeEnum.adInteger, 4, System.Convert.DBNull, ParameterDirectionEnum.adParamInput));
            proc.Parameters.Append(PG.Get(proc, "aFreeNum", DataTypeEnum.adVarChar, 64, rc.aFreeNum));
            // The three date arguments are declared as 20-character varchar and are built with the
            // "yyyyMMdd" pattern.
            proc.Parameters.Append(PG.Get(proc, "aDocDate", DataTypeEnum.adVarChar, 20, rc.aDocDate, "yyyyMMdd"));
            proc.Parameters.Append(PG.Get(proc, "aSecurlevel", DataTypeEnum.adInteger, 4, rc.aSecurlevel));
            proc.Parameters.Append(PG.Get(proc, "aConsists", DataTypeEnum.adVarChar, 255, rc.aConsists));
            proc.Parameters.Append(PG.Get(proc, "aSpecimen", DataTypeEnum.adVarChar, 64, rc.aSpecimen));
            proc.Parameters.Append(PG.Get(proc, "aPlanDate", DataTypeEnum.adVarChar, 20, rc.aPlanDate, "yyyyMMdd"));
            proc.Parameters.Append(PG.Get(proc, "aFactDate", DataTypeEnum.adVarChar, 20, rc.aFactDate, "yyyyMMdd"));
            proc.Parameters.Append(PG.Get(proc, "aControlState", DataTypeEnum.adInteger, 4, rc.aControlState));
            proc.Parameters.Append(PG.Get(proc, "aAnnotat", DataTypeEnum.adVarChar, 2000, rc.aAnnotat));
            proc.Parameters.Append(PG.Get(proc, "aNote", DataTypeEnum.adVarChar, 2000, rc.aNote));
            proc.Parameters.Append(PG.Get<object>(proc, "aDuePersonWho", DataTypeEnum.adVarChar, 48, System.Convert.DBNull, ParameterDirectionEnum.adParamInput));
            proc.Parameters.Append(PG.Get(proc, "aIsnDelivery", DataTypeEnum.adInteger, 4, rc.aIsnDelivery));
            proc.Parameters.Append(PG.Get(proc, "aIsCollective", DataTypeEnum.adInteger, 4, rc.aIsCollective));
            proc.Parameters.Append(PG.Get(proc, "aIsAnonim", DataTypeEnum.adInteger, 4, rc.aIsAnonim));
            proc.Parameters.Append(PG.Get<object>(proc, "aDuePersonSign", DataTypeEnum.adVarChar, 48, System.Convert.DBNull, ParameterDirectionEnum.adParamInput));
            proc.Parameters.Append(PG.Get<object>(proc, "aDuePersonExe", DataTypeEnum.adVarChar, 48, System.Convert.DBNull, ParameterDirectionEnum.adParamInput));
            proc.Parameters.Append(PG.Get<object>(proc, "aNothardcopy", DataTypeEnum.adInteger, 4, System.Convert.DBNull, ParameterDirectionEnum.adParamInput));
            proc.Parameters.Append(PG.Get(proc, "aCito", DataTypeEnum.adInteger, 4, rc.aCito));
            proc.Parameters.Append(PG.Get(proc, "aOrderNum", DataTypeEnum.adInteger, 4, rc.aOrderNum));
            // Only aEDocument and aAccessMode are declared as adSmallInt with size 2; the other
            // numeric arguments use adInteger with size 4.
            proc.Parameters.Append(PG.Get(proc, "aEDocument", DataTypeEnum.adSmallInt, 2, rc.aEDocument));
            proc.Parameters.Append(PG.Get(proc, "aTelNum", DataTypeEnum.adVarChar, 64, rc.aTelNum));
            proc.Parameters.Append(PG.Get(proc, "aAccessMode", DataTypeEnum.adSmallInt, 2, rc.aAccessMode));


            // The command runs synchronously here, and the error check below runs only after it
            // returns.
            HeadWrapper.HeadLink.ExecuteProc(proc);

            // The method name is passed as a label so the check can tell which call it is
            // reporting on.
            ThrowExceptionIfError("EditRcAsync");
        }
    }
}
