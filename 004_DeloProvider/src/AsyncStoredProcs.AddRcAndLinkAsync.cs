/*
 * Wraps two database stored procedures in awaitable calls. Each one gets a command from
 * HeadLink.GetProc, appends typed parameters built by PG.Get, runs it with HeadLink.ExecuteProc
 * inside Task.Run, and then calls ThrowExceptionIfError. AddRcAsync passes or withholds some
 * arguments depending on the server version reported by CompareSystemVersion. It returns the
 * identifier that the procedure writes back into its input/output parameter. AddLinkAsync returns
 * nothing. In both, the order is fixed: build the parameters, execute, check for errors, and only
 * then read any output.
 */
using ADODB;
using static DeloProvider.HeadWrapper;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DeloProvider
{
    public static partial class AsyncStoredProcs
    {
        #region [+] AddRC [+] 
        /// <summary>
        /// Creates a record through ADD_RC and returns the integer identifier that the procedure
        /// puts in aIsn. Every argument is copied into one parameter of the same name. The last
        /// five arguments only reach the server when its version is high enough, so on older
        /// servers they are silently ignored.
        /// </summary>
        public static async Task<int> AddRcAsync(String aDueCard, Int32 aIsnCab, String aDueDocgroup,
                                                  Int32? aOrderNum, String aFreeNum, DateTime aDocDate,
                                                  Int32? aSecurlevel, String aConsists, String aSpecimen,
                                                  DateTime? aPlanDate, DateTime? aFactDate,
                                                  Int32? aControlState, String aAnnotat, String aNote,
                                                  String aDuePersonWhos, Int32? aIsnDelivery,
                                                  String aDueOrganiz, Int32? aIsnContact,
                                                  String aCorrespNum, DateTime? aCorrespDate,
                                                  String aCorrespSign, Int32? aIsnCitizen,
                                                  Int32? aIsCollective, Int32? aIsAnonim,
                                                  String aSigns, String aDuePersonExe,
                                                  Int32? aIsnNomenc, Int32? aNothardcopy, Int32? aCito,
                                                  Int32? aIsnLinkingDoc, Int32? aIsnLinkingPrj, Int32? aIsnClLink,
                                                  String aCopyShablon, String aVisas,
                                                  Int16? aEDocument, String aSends,
                                                  String askipcopy_ref_file_isns, Int16? aIsnLinkTranparent,
                                                  Int16? aIsnLinkTranparentPare, String aTelNum, Int16? aAccessMode
            )
        {
            // The ADO calls are synchronous, so they run on a thread-pool thread. That thread
            // stays busy for the whole database round trip. Any exception thrown inside comes out
            // when the caller awaits the returned task.
            return await Task.Run(() =>
            {

                int ret = 0;
                Command cmd = HeadLink.GetProc("ADD_RC");

                // aIsn is sent in with the starting value 0 and is read back after execution, so
                // it must be declared input/output. With a plain input direction, the procedure's
                // value would not come back to the caller.
                cmd.Parameters.Append(PG.Get(cmd, "aIsn", DataTypeEnum.adInteger, 4, ret, ParameterDirectionEnum.adParamInputOutput));
                cmd.Parameters.Append(PG.Get(cmd, "aDueCard", DataTypeEnum.adVarChar, 48, aDueCard, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsnCab", DataTypeEnum.adInteger, 4, aIsnCab, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aDueDocgroup", DataTypeEnum.adVarChar, 48, aDueDocgroup, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aOrderNum", DataTypeEnum.adInteger, 4, aOrderNum, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aFreeNum", DataTypeEnum.adVarChar, 64, aFreeNum, ParameterDirectionEnum.adParamInput));
                // Dates go over as text, not as date values. They are formatted as a four-digit
                // year, a two-digit month and a two-digit day with no separators, in a column 20
                // characters wide.
                cmd.Parameters.Append(PG.Get(cmd, "aDocDate", DataTypeEnum.adVarChar, 20, aDocDate, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aSecurlevel", DataTypeEnum.adInteger, 4, aSecurlevel, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aConsists", DataTypeEnum.adVarChar, 255, aConsists, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aSpecimen", DataTypeEnum.adVarChar, 64, aSpecimen, ParameterDirectionEnum.adParamInput));
                // aPlanDate and aFactDate are nullable and use the same text format as aDocDate.
                // How a null is turned into a parameter value is left to PG.Get.
                cmd.Parameters.Append(PG.Get(cmd, "aPlanDate", DataTypeEnum.adVarChar, 20, aPlanDate, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aFactDate", DataTypeEnum.adVarChar, 20, aFactDate, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aControlState", DataTypeEnum.adInteger, 4, aControlState, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aAnnotat", DataTypeEnum.adVarChar, 2000, aAnnotat, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aNote", DataTypeEnum.adVarChar, 2000, aNote, ParameterDirectionEnum.adParamInput));
                // The free-text list parameters (aDuePersonWhos, aSigns, aDuePersonExe, aVisas,
                // aSends and the skip list) are declared with a size of 8000. Other strings have
                // smaller declared sizes, such as 48, 64, 255 or 2000.
                cmd.Parameters.Append(PG.Get(cmd, "aDuePersonWhos", DataTypeEnum.adVarChar, 8000, aDuePersonWhos, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsnDelivery", DataTypeEnum.adInteger, 4, aIsnDelivery, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aDueOrganiz", DataTypeEnum.adVarChar, 48, aDueOrganiz, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsnContact", DataTypeEnum.adInteger, 4, aIsnContact, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aCorrespNum", DataTypeEnum.adVarChar, 64, aCorrespNum, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aCorrespDate", DataTypeEnum.adVarChar, 20, aCorrespDate, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aCorrespSign", DataTypeEnum.adVarChar, 255, aCorrespSign, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsnCitizen", DataTypeEnum.adInteger, 4, aIsnCitizen, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsCollective", DataTypeEnum.adInteger, 4, aIsCollective, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsAnonim", DataTypeEnum.adInteger, 4, aIsAnonim, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aSigns", DataTypeEnum.adVarChar, 8000, aSigns, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aDuePersonExe", DataTypeEnum.adVarChar, 8000, aDuePersonExe, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsnNomenc", DataTypeEnum.adInteger, 4, aIsnNomenc, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aNothardcopy", DataTypeEnum.adInteger, 4, aNothardcopy, ParameterDirectionEnum.adParamInput));
                // aCito is always appended so the parameter list keeps the same positions, but
                // servers older than 15.3 get DBNull instead of the caller's value; the versions
                // are compared as numbers, part by part, so "15.10" is above "15.3".
                cmd.Parameters.Append(PG.Get(cmd, "aCito", DataTypeEnum.adInteger, 4, HeadWrapper.CompareSystemVersion("15.3") >= 0 ? (object)aCito : Convert.DBNull, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsnLinkingDoc", DataTypeEnum.adInteger, 4, aIsnLinkingDoc, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsnLinkingPrj", DataTypeEnum.adInteger, 4, aIsnLinkingPrj, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aIsnClLink", DataTypeEnum.adInteger, 4, aIsnClLink, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aCopyShablon", DataTypeEnum.adVarChar, 20, aCopyShablon, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aVisas", DataTypeEnum.adVarChar, 8000, aVisas, ParameterDirectionEnum.adParamInput));
                // aEDocument follows the same 15.3 rule as aCito. The parameter is always present,
                // but older servers receive DBNull instead of the caller's value.
                cmd.Parameters.Append(PG.Get(cmd, "aEDocument", DataTypeEnum.adSmallInt, 2, HeadWrapper.CompareSystemVersion("15.3") >= 0 ? (object)aEDocument : Convert.DBNull, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aSends", DataTypeEnum.adVarChar, 8000, aSends, ParameterDirectionEnum.adParamInput));

                // Unlike aCito, these tail parameters are left off entirely below their version,
                // so the argument count grows with the server version. For example, a server at
                // version 14.0 gets the three 13.1 parameters and aTelNum, but not aAccessMode. A
                // server below 13.1 gets a list that ends at aSends.
                if (HeadWrapper.CompareSystemVersion("13.1") >= 0) // 13100
                {
                    cmd.Parameters.Append(PG.Get(cmd, "askipcopy_ref_file_isns", DataTypeEnum.adVarChar, 8000, askipcopy_ref_file_isns, ParameterDirectionEnum.adParamInput));
                    cmd.Parameters.Append(PG.Get(cmd, "aIsnLinkTranparent", DataTypeEnum.adSmallInt, 2, aIsnLinkTranparent, ParameterDirectionEnum.adParamInput));
                    cmd.Parameters.Append(PG.Get(cmd, "aIsnLinkTranparentPare", DataTypeEnum.adSmallInt, 2, aIsnLinkTranparentPare, ParameterDirectionEnum.adParamInput));
                }
                if (HeadWrapper.CompareSystemVersion("13.2") >= 0) // 13200
                {
                    cmd.Parameters.Append(PG.Get(cmd, "aTelNum", DataTypeEnum.adVarChar, 64, aTelNum, ParameterDirectionEnum.adParamInput));
                }
                if (HeadWrapper.CompareSystemVersion("14.5") >= 0) // 14500
                {
                    cmd.Parameters.Append(PG.Get(cmd, "aAccessMode", DataTypeEnum.adSmallInt, 2, aAccessMode, ParameterDirectionEnum.adParamInput));
                }

                // Execution happens only after every parameter has been appended. Adding a
                // parameter after this line would have no effect on the call.
                HeadWrapper.HeadLink.ExecuteProc(cmd);
                // The error check must stay between execution and reading aIsn. If it throws, the
                // method ends there and no identifier is returned.
                ThrowExceptionIfError("AddRcAsync");
                // The identifier comes from the value that the procedure wrote into aIsn, not from
                // ret. ret only supplied the initial 0.
                ret = Convert.ToInt32(cmd.Parameters["aIsn"].Value);
                return ret;
            });
        }
        #endregion [-] AddRC [-]
        #region [+] AddLink [+] 

        /// <summary>
        /// The attribute makes the compiler warn every caller. The method still works and runs
        /// add_link as written.
        /// </summary>
        [Obsolete("use from dp")]
        public static async Task AddLinkAsync(int docIsn, int? linkDocIsn, int linkIsn, string linkedNum,
                                              string cardDue, string urlStr)
        {
            // This uses the same thread-pool pattern as AddRcAsync. The task finishes when the
            // procedure and the error check are done, and it carries no result.
            await Task.Run(() =>
            {

                Command cmd = HeadLink.GetProc("add_link");
                cmd.Parameters.Append(PG.Get(cmd, "aisndoc", DataTypeEnum.adInteger, 4, docIsn, ParameterDirectionEnum.adParamInput));
                // linkDocIsn is the only nullable identifier here. docIsn and linkIsn must always
                // have a value.
                cmd.Parameters.Append(PG.Get(cmd, "aisn_linkdoc", DataTypeEnum.adInteger, 4, linkDocIsn, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aisn_link", DataTypeEnum.adInteger, 4, linkIsn, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "alinked_num", DataTypeEnum.adVarChar, 255, linkedNum, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "acard", DataTypeEnum.adVarChar, 48, cardDue, ParameterDirectionEnum.adParamInput));
                cmd.Parameters.Append(PG.Get(cmd, "aUrlStr", DataTypeEnum.adVarChar, 255, urlStr, ParameterDirectionEnum.adParamInput));
                // Nothing is read back after execution. Once ThrowExceptionIfError returns, the
                // caller's only sign of success is that the task completes without an exception.
                HeadLink.ExecuteProc(cmd);
                ThrowExceptionIfError("AddLinkAsync");
            });
        }
        #endregion [-] AddLink [-]
    }
}
