/*
 * Builds ADODB commands for named stored procedures through HeadWrapper.HeadLink.GetProc, appends
 * typed parameters, runs them with ExecuteProc and then reads HeadLink.ErrCode and ErrText to
 * judge the result. The bool wrappers return false when HeadLink is null or the procedure reports
 * a nonzero ErrCode, and they keep the message in the static _lastError for GetLastError or
 * LastError. The _EX wrappers throw an Exception with that message instead of returning a flag.
 * Every caller in the process shares _lastError. ADD_RC also shapes its parameter list by the
 * server version returned from HeadWrapper.CompareSystemVersion.
 */
using ADODB;
using System;
using System.Linq;

namespace DeloProvider
{
    public static partial class StoredProcs{
        /// <summary>
        /// Holds the message of the last failed procedure. _ProcessError sets it to empty on
        /// success, GetLastError sets it to null after reading it, and a null HeadLink leaves it
        /// unchanged.
        /// </summary>
        private static string _lastError;
        /// <summary>
        /// Reads without clearing, so repeated reads return the same text, unlike GetLastError.
        /// </summary>
        public static string LastError { get { return _lastError; } }
        /// <summary>
        /// Returns the pending message and clears it, so each message is handed out once. For
        /// example, after a failed ADD_LINK the first call returns the formatted text and a second
        /// call returns an empty string.
        /// </summary>
        public static string GetLastError()
        {
            // Null and empty are both treated as no error, which covers both the never-set state
            // and the reset done by _ProcessError.
            if (string.IsNullOrEmpty(_lastError))
                return string.Empty;
            var str = string.Copy(_lastError);
            // Clearing the field here means a later call returns empty until another failure
            // writes a new message.
            _lastError = null;
            return str;
        }

        /// <summary>
        /// Guard that turns a missing HeadLink into an exception. The bool wrappers test HeadLink
        /// inline instead and return false.
        /// </summary>
        private static void CheckHead()
        {
            if(HeadWrapper.HeadLink == null)
                throw new Exception("Головной объект не инициализирован");
        }

        /// <summary>
        /// The CallerMemberName attribute fills in the calling wrapper's name, so the message names
        /// for example "ADD_RUBRIC" and not the lowercase procedure name given to GetProc. Each
        /// wrapper calls it straight after ExecuteProc, so the ErrCode it reads belongs to that
        /// call.
        /// </summary>
        private static bool _ProcessError([System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            if(HeadWrapper.HeadLink.ErrCode != 0){
                _lastError = String.Format("Ошибка при выполнении хранимой процедуры \"{0}\" ({1}: {2})",
                    callerMemberName,
                    HeadWrapper.HeadLink.ErrCode,
                    HeadWrapper.HeadLink.ErrText);
                return false;
            }
            
            // Success stores an empty string rather than null. GetLastError treats both the same,
            // but LastError then returns "" and not null.
            _lastError = String.Empty;
            return true;
        }

        /// <summary>
        /// Uses the same message format as _ProcessError but throws instead of returning false. It
        /// never writes _lastError, so GetLastError can still return text from an earlier bool
        /// call.
        /// </summary>
        private static void ProcessEx([System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            
            if(HeadWrapper.HeadLink.ErrCode != 0)
                throw new Exception(string.Format("Ошибка при выполнении хранимой процедуры \"{0}\" ({1}: {2})",
                    callerMemberName,
                    HeadWrapper.HeadLink.ErrCode,
                    HeadWrapper.HeadLink.ErrText));
        }

        /// <summary>
        /// Throws a shorter message of the form "caller: code: text", for example "EDIT_AR_EX: 5:
        /// some text" for ErrCode 5, without the surrounding sentence that ProcessEx adds.
        /// </summary>
        private static void _ProcessErrorEx([System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {
            
            if(HeadWrapper.HeadLink.ErrCode != 0)
                throw new Exception(string.Format("{0}: {1}: {2}",
                    callerMemberName,
                    HeadWrapper.HeadLink.ErrCode,
                    HeadWrapper.HeadLink.ErrText));
        }

        /// <summary>
        /// Runs add_forward with a document isn, a card, a cabinet isn and a codes string of up to
        /// 2000 characters. A null HeadLink returns false before _lastError is written, so
        /// GetLastError may then return empty or an older message.
        /// </summary>
        public static bool ADD_FORWARD(int rcIsn,
            string cardDue,
            int cabIsn,
            string adrDues)
        {
            if(HeadWrapper.HeadLink == null)
                return false;
            // A new Command is built on every call, so parameters never carry over from a previous
            // run.
            Command comm = HeadWrapper.HeadLink.GetProc("add_forward");
            comm.Parameters.Append(PG.Get(comm, "aIsnDoc", DataTypeEnum.adInteger, 4, rcIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "acard", DataTypeEnum.adVarChar, 48, cardDue, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "acab", DataTypeEnum.adInteger, 4, cabIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "codes", DataTypeEnum.adVarChar, 2000, adrDues, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            return _ProcessError();
        }
        /// <summary>
        /// Has no HeadLink check, so HeadLink must be set before the call; with a null HeadLink the
        /// GetProc call throws a NullReferenceException. Failures surface as an exception from
        /// ProcessEx, not as a return value.
        /// </summary>
        public static void ADD_FORWARD_EX(int rcIsn,
            string cardDue,
            int cabIsn,
            string adrDues)
        {
            Command comm = HeadWrapper.HeadLink.GetProc("add_forward");
            comm.Parameters.Append(PG.Get(comm, "aIsnDoc", DataTypeEnum.adInteger, 4, rcIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "acard", DataTypeEnum.adVarChar, 48, cardDue, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "acab", DataTypeEnum.adInteger, 4, cabIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "codes", DataTypeEnum.adVarChar, 2000, adrDues, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            ProcessEx();
        }

        /// <summary>
        /// Runs add_link for a document. linkDocIsn is nullable and is appended as it is, while the
        /// other isns are plain ints.
        /// </summary>
        public static bool ADD_LINK(int docIsn,
            int? linkDocIsn,
            int linkIsn,
            string linkedNum,
            string cardDue,
            string urlStr)
        {
            if(HeadWrapper.HeadLink == null)
                return false;
            Command comm = HeadWrapper.HeadLink.GetProc("add_link");
            comm.Parameters.Append(PG.Get(comm, "aisndoc", DataTypeEnum.adInteger, 4, docIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aisn_linkdoc", DataTypeEnum.adInteger, 4, linkDocIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aisn_link", DataTypeEnum.adInteger, 4, linkIsn, ParameterDirectionEnum.adParamInput));
            // The linked number and the URL string are both declared with a width of 255
            // characters.
            comm.Parameters.Append(PG.Get(comm, "alinked_num", DataTypeEnum.adVarChar, 255, linkedNum, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "acard", DataTypeEnum.adVarChar, 48, cardDue, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aUrlStr", DataTypeEnum.adVarChar, 255, urlStr, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            return _ProcessError();
        }

        /// <summary>
        /// Registers a record through ADD_RC. aIsn goes in and comes back through ref, and the
        /// trailing parameters are sent only when the server version allows them. Failures are
        /// reported by return value and _lastError.
        /// </summary>
        public static bool ADD_RC(ref int aIsn,
                                    string aDueCard,
                                    int aIsnCab,
                                    string aDueDocgroup,
                                    int? aOrderNum,
                                    string aFreeNum,
                                    DateTime aDocDate,
                                    int? aSecurlevel,
                                    string aConsists,
                                    string aSpecimen,
                                    string aPlanDate,
                                    DateTime? aFactDate,
                                    int? aControlState,
                                    string aAnnotat,
                                    string aNote,
                                    string aDuePersonWhos,
                                    int? aIsnDelivery,
                                    string aDueOrganiz,
                                    int? aIsnContact,
                                    string aCorrespNum,
                                    DateTime? aCorrespDate,
                                    string aCorrespSign,
                                    int? aIsnCitizen,
                                    int? aIsCollective,
                                    int? aIsAnonim,
                                    string aSigns,
                                    string aDuePersonExe,
                                    int? aIsnNomenc,
                                    int? aNothardcopy,
                                    int? aCito,
                                    int? aIsnLinkingDoc,
                                    int? aIsnLinkingPrj,
                                    int? aIsnClLink,
                                    string aCopyShablon,
                                    string aVisas,
                                    short? aEDocument,
                                    string aSends,
                                    //длинные параметры добавлены в выскокой версии, для совместимости обернул в условие 
                                    //положил их в конец, если хотя бы один короткий был положен в конец будет определено их наличие
                                    string askipcopy_ref_file_isns,
                                    short? aIsnLinkTranparent,
                                    short? aIsnLinkTranparentPare,
                                    string aTelNum,
                                    short? aAccessMode,
                                    bool fireException = false
                            )
        {
            if(HeadWrapper.HeadLink == null)
                return false;
            Command comm = HeadWrapper.HeadLink.GetProc("ADD_RC");
            // aIsn is the only InputOutput parameter, and the value the procedure leaves in it is
            // copied back into the ref argument after a successful run.
            comm.Parameters.Append(PG.Get(comm, "aIsn", DataTypeEnum.adInteger, 4, aIsn, ParameterDirectionEnum.adParamInputOutput));//+
            comm.Parameters.Append(PG.Get(comm, "aDueCard", DataTypeEnum.adVarChar, 48, aDueCard, ParameterDirectionEnum.adParamInput));//+
            comm.Parameters.Append(PG.Get(comm, "aIsnCab", DataTypeEnum.adInteger, 4, aIsnCab, ParameterDirectionEnum.adParamInput));//+
            comm.Parameters.Append(PG.Get(comm, "aDueDocgroup", DataTypeEnum.adVarChar, 48, aDueDocgroup, ParameterDirectionEnum.adParamInput));//+
            comm.Parameters.Append(PG.Get(comm, "aOrderNum", DataTypeEnum.adInteger, 4, aOrderNum, ParameterDirectionEnum.adParamInput));//+
            comm.Parameters.Append(PG.Get(comm, "aFreeNum", DataTypeEnum.adVarChar, 64, aFreeNum, ParameterDirectionEnum.adParamInput));//+
            // Date values go as 20-character varchar parameters together with the "yyyyMMdd"
            // format string, not as a date type. The same applies to aPlanDate, although the
            // caller passes it as a string.
            comm.Parameters.Append(PG.Get(comm, "aDocDate", DataTypeEnum.adVarChar, 20, aDocDate, "yyyyMMdd", ParameterDirectionEnum.adParamInput));//+
            comm.Parameters.Append(PG.Get(comm, "aSecurlevel", DataTypeEnum.adInteger, 4, aSecurlevel, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aConsists", DataTypeEnum.adVarChar, 255, aConsists, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aSpecimen", DataTypeEnum.adVarChar, 64, aSpecimen, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aPlanDate", DataTypeEnum.adVarChar, 20, aPlanDate, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aFactDate", DataTypeEnum.adVarChar, 20, aFactDate, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aControlState", DataTypeEnum.adInteger, 4, aControlState, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aAnnotat", DataTypeEnum.adVarChar, 2000, aAnnotat, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aNote", DataTypeEnum.adVarChar, 2000, aNote, ParameterDirectionEnum.adParamInput));
            // List-style text parameters such as aDuePersonWhos, aSigns, aDuePersonExe, aVisas and
            // aSends are declared with a width of 8000 characters.
            comm.Parameters.Append(PG.Get(comm, "aDuePersonWhos", DataTypeEnum.adVarChar, 8000, aDuePersonWhos, ParameterDirectionEnum.adParamInput));//32000
            comm.Parameters.Append(PG.Get(comm, "aIsnDelivery", DataTypeEnum.adInteger, 4, aIsnDelivery, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aDueOrganiz", DataTypeEnum.adVarChar, 48, aDueOrganiz, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aIsnContact", DataTypeEnum.adInteger, 4, aIsnContact, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aCorrespNum", DataTypeEnum.adVarChar, 64, aCorrespNum, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aCorrespDate", DataTypeEnum.adVarChar, 20, aCorrespDate, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aCorrespSign", DataTypeEnum.adVarChar, 255, aCorrespSign, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aIsnCitizen", DataTypeEnum.adInteger, 4, aIsnCitizen, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aIsCollective", DataTypeEnum.adInteger, 4, aIsCollective, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aIsAnonim", DataTypeEnum.adInteger, 4, aIsAnonim, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aSigns", DataTypeEnum.adVarChar, 8000, aSigns, ParameterDirectionEnum.adParamInput));//32000
            comm.Parameters.Append(PG.Get(comm, "aDuePersonExe", DataTypeEnum.adVarChar, 8000, aDuePersonExe, ParameterDirectionEnum.adParamInput));//32000
            comm.Parameters.Append(PG.Get(comm, "aIsnNomenc", DataTypeEnum.adInteger, 4, aIsnNomenc, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aNothardcopy", DataTypeEnum.adInteger, 4, aNothardcopy, ParameterDirectionEnum.adParamInput));
            // Below version 15.3 the parameter is still appended but carries DBNull, so the
            // parameter list keeps its length while the caller's value is dropped. The (object)
            // cast gives both branches of the conditional a common type.
            comm.Parameters.Append(PG.Get(comm, "aCito", DataTypeEnum.adInteger, 4, HeadWrapper.CompareSystemVersion("15.3") >= 0 ? (object)aCito : Convert.DBNull, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aIsnLinkingDoc", DataTypeEnum.adInteger, 4, aIsnLinkingDoc, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aIsnLinkingPrj", DataTypeEnum.adInteger, 4, aIsnLinkingPrj, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aIsnClLink", DataTypeEnum.adInteger, 4, aIsnClLink, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aCopyShablon", DataTypeEnum.adVarChar, 20, aCopyShablon, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aVisas", DataTypeEnum.adVarChar, 8000, aVisas, ParameterDirectionEnum.adParamInput));//32000
            // Follows the same rule as aCito: from 15.3 on the caller's aEDocument is sent, and
            // below that DBNull is sent in a 2-byte smallint slot.
            comm.Parameters.Append(PG.Get(comm, "aEDocument", DataTypeEnum.adSmallInt, 2, HeadWrapper.CompareSystemVersion("15.3") >= 0 ? (object)aEDocument : Convert.DBNull, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aSends", DataTypeEnum.adVarChar, 8000, aSends, ParameterDirectionEnum.adParamInput));//32000

            #region длинные параметры
            // The versions are compared as numbers, part by part, so "9.5" is below "13.1".
            if (HeadWrapper.CompareSystemVersion("13.1") >= 0)
            {
                // These three parameters are added only from 13.1 on. On an older server they are
                // left out of the command entirely rather than sent as null.
                comm.Parameters.Append(PG.Get(comm, "askipcopy_ref_file_isns", DataTypeEnum.adVarChar, 8000, askipcopy_ref_file_isns, ParameterDirectionEnum.adParamInput));
                comm.Parameters.Append(PG.Get(comm, "aIsnLinkTranparent", DataTypeEnum.adSmallInt, 2, aIsnLinkTranparent, ParameterDirectionEnum.adParamInput));
                comm.Parameters.Append(PG.Get(comm, "aIsnLinkTranparentPare", DataTypeEnum.adSmallInt, 2, aIsnLinkTranparentPare, ParameterDirectionEnum.adParamInput));
            }
            // Each threshold is checked separately. For example, a server at 13.2 gets the three
            // 13.1 parameters and aTelNum but not aAccessMode, and a server at 14.5 or later gets
            // all five.
            if (HeadWrapper.CompareSystemVersion("13.2") >= 0)
            {
                comm.Parameters.Append(PG.Get(comm, "aTelNum", DataTypeEnum.adVarChar, 64, aTelNum, ParameterDirectionEnum.adParamInput));
            }
            if (HeadWrapper.CompareSystemVersion("14.5") >= 0)
            {
                comm.Parameters.Append(PG.Get(comm, "aAccessMode", DataTypeEnum.adSmallInt, 2, aAccessMode, ParameterDirectionEnum.adParamInput));
            }
            #endregion
            // The error is checked inline here instead of through _ProcessError, so the message
            // hard-codes "ADD_RC" in place of the caller name.
            HeadWrapper.HeadLink.ExecuteProc(comm);
            if(HeadWrapper.HeadLink.ErrCode != 0){
                _lastError = String.Format("Ошибка при выполнении хранимой процедуры \"ADD_RC\" ({0}: {1})",
                    HeadWrapper.HeadLink.ErrCode,
                    HeadWrapper.HeadLink.ErrText);
                // On failure aIsn is returned unchanged, because the read-back below is skipped.
                return false;
            }
            // Runs only after ErrCode is 0. This is also the one success path that does not reset
            // _lastError, so an earlier message survives a successful ADD_RC.
            aIsn = Convert.ToInt32(comm.Parameters["aIsn"].Value);
            return true;
        }
        /// <summary>
        /// Runs add_rubric. The rcIns argument is sent as aIsnDoc, and codes may hold up to 2000
        /// characters.
        /// </summary>
        public static bool ADD_RUBRIC(int rcIns,
            string codes,
            string acard)
        {
            if(HeadWrapper.HeadLink == null)
                return false;
            Command comm = HeadWrapper.HeadLink.GetProc("add_rubric");
            comm.Parameters.Append(PG.Get(comm, "aIsnDoc", DataTypeEnum.adInteger, 4, rcIns, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "codes", DataTypeEnum.adVarChar, 2000, codes, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "acard", DataTypeEnum.adVarChar, 48, acard, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            return _ProcessError();
        }

        /// <summary>
        /// Runs edit_ar to set a named value on an owner. aArName is limited to 24 characters and
        /// aValue to 2000.
        /// </summary>
        public static bool EDIT_AR(int aIsnOwner,
            string aArName,
            string aCard,
            string aValue)
        {
            if(HeadWrapper.HeadLink == null)
                return false;
            Command comm = HeadWrapper.HeadLink.GetProc("edit_ar");
            comm.Parameters.Append(PG.Get(comm, "aIsnOwner", DataTypeEnum.adInteger, 4, aIsnOwner, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aArName", DataTypeEnum.adVarChar, 24, aArName, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aCard", DataTypeEnum.adVarChar, 48, aCard, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aValue", DataTypeEnum.adVarChar, 2000, aValue, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            return _ProcessError();
        }
        /// <summary>
        /// Has no card argument and always sends "" for aCard. Like ADD_FORWARD_EX it needs
        /// HeadLink to be set beforehand and reports failure by throwing from ProcessEx.
        /// </summary>
        public static void EDIT_AR_EX(int aIsnOwner,
            string aArName,
            string aValue)
        {
            Command comm = HeadWrapper.HeadLink.GetProc("edit_ar");
            comm.Parameters.Append(PG.Get(comm, "aIsnOwner", DataTypeEnum.adInteger, 4, aIsnOwner, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aArName", DataTypeEnum.adVarChar, 24, aArName, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aCard", DataTypeEnum.adVarChar, 48, "", ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get(comm, "aValue", DataTypeEnum.adVarChar, 2000, aValue, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            ProcessEx();
        }
    }
}
