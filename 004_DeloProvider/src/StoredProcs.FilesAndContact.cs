/*
 * Wraps the SAVE_CONTACT_WEB and SAVE_FILE_WF stored procedures in static methods that return true
 * on success and false on failure. Each method checks that HeadWrapper.HeadLink is set, gets a
 * Command for the procedure by name, appends parameters through PG.Get in a fixed order, runs it
 * with ExecuteProc and then reads ErrCode. A nonzero ErrCode is written, together with ErrText,
 * into the shared _lastError field. A missing HeadLink returns false and leaves _lastError
 * unchanged. After a save, SAVE_FILE_WF calls GetLastFileIsn, which reads the RC record's file
 * list through a ResultSet to find the new file's key.
 */
using System;
using System.Linq;
using EApi;
using ADODB;

namespace DeloProvider
{
    public static partial class StoredProcs
    {
        /// <summary>
        /// Sends SAVE_FILE_WF with action 3 and aLockFlag 1 for an existing file, which is named by
        /// fileIsn. UnsetFileReadOnly sends the same call with aLockFlag 0, and that flag is the
        /// only difference between the two. fileIsn is passed in as input only and the method never
        /// assigns it.
        /// </summary>
        public static bool SetFileReadOnly(ref int? fileIsn, int rcIsn, int aKind_Doc, string extension, string description)
        {
            // With no connection the method returns false and does not record an error, so callers
            // cannot take the reason from _lastError.
            if (HeadWrapper.HeadLink == null)
            {
                return false;
            }
            // Parameters are appended in the order the procedure expects them. Moving, adding or
            // removing an Append shifts every parameter after it.
            Command comm = HeadWrapper.HeadLink.GetProc("SAVE_FILE_WF");
            comm.Parameters.Append(PG.Get<int>(comm, "action", DataTypeEnum.adInteger, 4, 3, ParameterDirectionEnum.adParamInput));
            // A null fileIsn is passed on as it is. This call does not return the parameter's
            // value.
            comm.Parameters.Append(PG.Get<int?>(comm, "aISN_REF_FILE", DataTypeEnum.adInteger, 4, fileIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aISN_RC", DataTypeEnum.adInteger, 4, rcIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aKind_Doc", DataTypeEnum.adInteger, 4, aKind_Doc, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aFileExt", DataTypeEnum.adVarChar, 255, extension, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aDescription", DataTypeEnum.adVarChar, 255, description, ParameterDirectionEnum.adParamInput));
            // Category, security and access-dues values are sent as null here. aFileSize is sent
            // as 0.
            comm.Parameters.Append(PG.Get<object>(comm, "aCategory", DataTypeEnum.adVarChar, 64, null, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<object>(comm, "aSecur", DataTypeEnum.adInteger, 4, null, ParameterDirectionEnum.adParamInput));
            // A value of 1 sets the lock. This is the only parameter that differs from
            // UnsetFileReadOnly.
            comm.Parameters.Append(PG.Get<int>(comm, "aLockFlag", DataTypeEnum.adInteger, 4, 1, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aFileSize", DataTypeEnum.adInteger, 4, 0, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<object>(comm, "aFileAccessDues", DataTypeEnum.adVarChar, 8000, null, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aDontDelFlag", DataTypeEnum.adInteger, 4, 0, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aApply_eds", DataTypeEnum.adInteger, 4, 1, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            // Failures are reported through ErrCode after ExecuteProc, not through an exception
            // from this method. The code checks ErrCode immediately so that the next call on the
            // same HeadLink cannot overwrite it.
            if (HeadWrapper.HeadLink.ErrCode != 0)
            {
                // The message keeps the procedure name together with the raw ErrCode and ErrText
                // so a failure can be traced back to the database call.
                _lastError = $"\u041e\u0448\u0438\u0431\u043a\u0430 \u043f\u0440\u0438 \u0432\u044b\u043f\u043e\u043b\u043d\u0435\u043d\u0438\u0438 \u0445\u0440\u0430\u043d\u0438\u043c\u043e\u0439 \u043f\u0440\u043e\u0446\u0435\u0434\u0443\u0440\u044b \"SAVE_FILE_WF\" ({HeadWrapper.HeadLink.ErrCode}: {HeadWrapper.HeadLink.ErrText})";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same call as SetFileReadOnly with action 3, but with aLockFlag 0 to clear the lock.
        /// fileIsn is not assigned by this method either.
        /// </summary>
        public static bool UnsetFileReadOnly(ref int? fileIsn, int rcIsn, int aKind_Doc, string extension, string description)
        {
            if (HeadWrapper.HeadLink == null)
            {
                return false;
            }
            Command comm = HeadWrapper.HeadLink.GetProc("SAVE_FILE_WF");
            comm.Parameters.Append(PG.Get<int>(comm, "action", DataTypeEnum.adInteger, 4, 3, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int?>(comm, "aISN_REF_FILE", DataTypeEnum.adInteger, 4, fileIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aISN_RC", DataTypeEnum.adInteger, 4, rcIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aKind_Doc", DataTypeEnum.adInteger, 4, aKind_Doc, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aFileExt", DataTypeEnum.adVarChar, 255, extension, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aDescription", DataTypeEnum.adVarChar, 255, description, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<object>(comm, "aCategory", DataTypeEnum.adVarChar, 64, null, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<object>(comm, "aSecur", DataTypeEnum.adInteger, 4, null, ParameterDirectionEnum.adParamInput));
            // A value of 0 clears the lock. This is the only parameter that differs from
            // SetFileReadOnly.
            comm.Parameters.Append(PG.Get<int>(comm, "aLockFlag", DataTypeEnum.adInteger, 4, 0, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aFileSize", DataTypeEnum.adInteger, 4, 0, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<object>(comm, "aFileAccessDues", DataTypeEnum.adVarChar, 8000, null, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aDontDelFlag", DataTypeEnum.adInteger, 4, 0, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aApply_eds", DataTypeEnum.adInteger, 4, 1, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            if (HeadWrapper.HeadLink.ErrCode != 0)
            {
                _lastError = $"\u041e\u0448\u0438\u0431\u043a\u0430 \u043f\u0440\u0438 \u0432\u044b\u043f\u043e\u043b\u043d\u0435\u043d\u0438\u0438 \u0445\u0440\u0430\u043d\u0438\u043c\u043e\u0439 \u043f\u0440\u043e\u0446\u0435\u0434\u0443\u0440\u044b \"SAVE_FILE_WF\" ({HeadWrapper.HeadLink.ErrCode}: {HeadWrapper.HeadLink.ErrText})";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Saves a contact through SAVE_CONTACT_WEB. as_oper, al_isn_contact, as_due and
        /// as_surname_dp are sent as input/output, but only al_isn_contact is read back into the
        /// caller's variable. Strings go out as adVarChar with the sizes shown, for example 3 for
        /// as_oper and 2000 for aNote.
        /// </summary>
        public static bool SAVE_CONTACT_WEB(string as_oper, ref int al_isn_contact, string as_due, string as_due_organiz, string as_surname, string as_surname_dp, string as_duty, string as_department, string aPhoneLocal, string aPhone, string aFax, string aEmail, string aNote)
        {
            if (HeadWrapper.HeadLink == null)
            {
                return false;
            }
            Command comm = HeadWrapper.HeadLink.GetProc("SAVE_CONTACT_WEB");
            comm.Parameters.Append(PG.Get<string>(comm, "as_oper", DataTypeEnum.adVarChar, 3, as_oper, ParameterDirectionEnum.adParamInputOutput));
            // Sent as input/output so the procedure can return the contact's key. It is read back
            // after the call succeeds.
            comm.Parameters.Append(PG.Get<int>(comm, "al_isn_contact", DataTypeEnum.adInteger, 4, al_isn_contact, ParameterDirectionEnum.adParamInputOutput));
            comm.Parameters.Append(PG.Get<string>(comm, "as_due", DataTypeEnum.adVarChar, 48, as_due, ParameterDirectionEnum.adParamInputOutput));
            comm.Parameters.Append(PG.Get<string>(comm, "as_due_organiz", DataTypeEnum.adVarChar, 48, as_due_organiz, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "as_surname", DataTypeEnum.adVarChar, 64, as_surname, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "as_surname_dp", DataTypeEnum.adVarChar, 64, as_surname_dp, ParameterDirectionEnum.adParamInputOutput));
            comm.Parameters.Append(PG.Get<string>(comm, "as_duty", DataTypeEnum.adVarChar, 255, as_duty, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "as_department", DataTypeEnum.adVarChar, 255, as_department, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aPhoneLocal", DataTypeEnum.adVarChar, 24, aPhoneLocal, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aPhone", DataTypeEnum.adVarChar, 24, aPhone, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aFax", DataTypeEnum.adVarChar, 24, aFax, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aEmail", DataTypeEnum.adVarChar, 64, aEmail, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aNote", DataTypeEnum.adVarChar, 2000, aNote, ParameterDirectionEnum.adParamInput));
            // Output parameters are only valid after ExecuteProc. When ErrCode is nonzero the
            // method returns before reading them, so al_isn_contact keeps the value it had on
            // entry.
            HeadWrapper.HeadLink.ExecuteProc(comm);
            if (HeadWrapper.HeadLink.ErrCode != 0)
            {
                _lastError = $"\u041e\u0448\u0438\u0431\u043a\u0430 \u043f\u0440\u0438 \u0432\u044b\u043f\u043e\u043b\u043d\u0435\u043d\u0438\u0438 \u0445\u0440\u0430\u043d\u0438\u043c\u043e\u0439 \u043f\u0440\u043e\u0446\u0435\u0434\u0443\u0440\u044b \"SAVE_CONTACT_WEB\" ({HeadWrapper.HeadLink.ErrCode}: {HeadWrapper.HeadLink.ErrText})";
                return false;
            }
            // Convert.ToInt32 throws if the procedure leaves this parameter as DBNull. On success
            // the caller's ref variable is overwritten with the returned key.
            al_isn_contact = Convert.ToInt32(comm.Parameters["al_isn_contact"].Value);
            return true;
        }
        /// <summary>
        /// Saves a file record with SAVE_FILE_WF action 1. Unlike the action 3 calls, it sends
        /// aFilename and the caller's category, security, lock, access-dues and no-delete values,
        /// and it sends no aFileExt or aFileSize. The nullable values are passed through unchanged.
        /// </summary>
        public static bool SAVE_FILE_WF(ref int? fileIsn, int rcIsn, int aKind_Doc, string description, string category, int? securLevel, int? lockFlag, string accessDues, int? dontDelFlag, string fileName, int applyEds)
        {
            if (HeadWrapper.HeadLink == null)
            {
                return false;
            }
            Command comm = HeadWrapper.HeadLink.GetProc("SAVE_FILE_WF");
            comm.Parameters.Append(PG.Get<int>(comm, "action", DataTypeEnum.adInteger, 4, 1, ParameterDirectionEnum.adParamInput));
            // Declared input/output, but the method does not read this parameter back. The key
            // comes from GetLastFileIsn instead.
            comm.Parameters.Append(PG.Get<int?>(comm, "aISN_REF_FILE", DataTypeEnum.adInteger, 4, fileIsn, ParameterDirectionEnum.adParamInputOutput));
            comm.Parameters.Append(PG.Get<int>(comm, "aISN_RC", DataTypeEnum.adInteger, 4, rcIsn, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int>(comm, "aKind_Doc", DataTypeEnum.adInteger, 4, aKind_Doc, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aDescription", DataTypeEnum.adVarChar, 255, description, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aCategory", DataTypeEnum.adVarChar, 64, category, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int?>(comm, "aSecur", DataTypeEnum.adInteger, 4, securLevel, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int?>(comm, "aLockFlag", DataTypeEnum.adInteger, 4, lockFlag, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aFileAccessDues", DataTypeEnum.adVarChar, 8000, accessDues, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<int?>(comm, "aDontDelFlag", DataTypeEnum.adInteger, 4, dontDelFlag, ParameterDirectionEnum.adParamInput));
            comm.Parameters.Append(PG.Get<string>(comm, "aFilename", DataTypeEnum.adVarChar, 2000, fileName, ParameterDirectionEnum.adParamInput));
            // applyEds comes from the caller here, while both action 3 methods always send 1.
            comm.Parameters.Append(PG.Get<int>(comm, "aApply_eds", DataTypeEnum.adInteger, 4, applyEds, ParameterDirectionEnum.adParamInput));
            HeadWrapper.HeadLink.ExecuteProc(comm);
            if (HeadWrapper.HeadLink.ErrCode != 0)
            {
                _lastError = $"\u041e\u0448\u0438\u0431\u043a\u0430 \u043f\u0440\u0438 \u0432\u044b\u043f\u043e\u043b\u043d\u0435\u043d\u0438\u0438 \u0445\u0440\u0430\u043d\u0438\u043c\u043e\u0439 \u043f\u0440\u043e\u0446\u0435\u0434\u0443\u0440\u044b \"SAVE_FILE_WF\" ({HeadWrapper.HeadLink.ErrCode}: {HeadWrapper.HeadLink.ErrText})";
                return false;
            }
            // This runs only after a successful call. It replaces fileIsn with the key of the last
            // file on the RC record, or with null if no record is found. If nothing saved in
            // between, that is the file just saved.
            fileIsn = GetLastFileIsn(rcIsn);
            return true;
        }
        /// <summary>
        /// Looks up the RC record with key rcIsn and returns the Isn of the last entry in its Files
        /// list, or null when the query returns no rows. It reads HeadWrapper.HeadLink directly,
        /// without the null check the other methods make first.
        /// </summary>
        internal static int? GetLastFileIsn(int rcIsn)
        {
            int? result = null;
            ResultSet rs = HeadWrapper.HeadLink.GetResultSet();
            // Uses the "Table" criterion, filtered on Rc.ISN, as the ResultSet source. Only rs[0]
            // is used afterwards.
            rs.Source = HeadWrapper.HeadLink.GetCriterion("Table");
            rs.Source.SetParameters("Rc.ISN", rcIsn);
            rs.Fill();
            if (rs.Count > 0)
            {
                // FilesCnt is converted to int and then decreased by one to index the last file.
                // For example, FilesCnt 3 selects Files[2]. The result depends on Files being
                // ordered so that the newest file comes last.
                result = Convert.ToInt32(rs[0].Files[Convert.ToInt32(rs[0].FilesCnt) - 1].Isn);
            }
            return result;
        }
    }
}
