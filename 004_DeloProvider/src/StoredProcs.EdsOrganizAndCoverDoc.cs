/*
 * Wraps three database stored procedures, for importing a file's electronic signature, saving an
 * organization record and adding a cover document, each called through the shared
 * HeadWrapper.HeadLink connection. Every method returns false at once when HeadLink is null, then
 * gets a command for its procedure, appends its parameters, executes it and turns the connection's
 * error state into a bool. IMPORT_FILE_EDS and ADD_COVER_DOC pass that check to _ProcessError with
 * their procedure name. SAVE_ORGANIZ_WEB does the check itself, writes _lastError on failure and,
 * on success, copies the procedure's output identifiers back into its ref arguments.
 */
using System;
using System.Text;
using ADODB;

namespace DeloProvider
{
	public static partial class StoredProcs
	{
		public static bool IMPORT_FILE_EDS(int fileIsn,
			string edsData, int? signKindIsn, string signer, DateTime? signDate, string signText)
		{
			// With no connection the method returns false without executing anything, and no error
			// text is set here.
			if (HeadWrapper.HeadLink == null)
				return false;

			// The blob size passed below is this byte count, so it matches the buffer built with
			// the same encoding. GetByteCount throws on a null string, so edsData must not be
			// null.
			var byteCount = Encoding.Default.GetByteCount(edsData);
			var oBuff = Encoding.Default.GetBytes(edsData);
			Command cmd = HeadWrapper.HeadLink.GetProc("import_file_eds");
			cmd.Parameters.Append(PG.Get(cmd, "aIsnRefFile", DataTypeEnum.adInteger, 4, fileIsn, ParameterDirectionEnum.adParamInput));
			// The text body slot is sent as DBNull, and the signature content travels only in the
			// binary blob parameter that follows.
			cmd.Parameters.Append(PG.Get(cmd, "aEdsBody", DataTypeEnum.adLongVarChar, 1, Convert.DBNull, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "a_eds_body_blob", DataTypeEnum.adLongVarBinary, byteCount, oBuff, ParameterDirectionEnum.adParamInput));
			// The signature kind and signing date are nullable, so callers may omit them and
			// PG.Get receives the null.
			cmd.Parameters.Append(PG.Get(cmd, "a_isn_sign_kind", DataTypeEnum.adInteger, 4, signKindIsn, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "a_certificate_owner", DataTypeEnum.adVarChar, 255, signer, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "a_signing_date", DataTypeEnum.adDBTimeStamp, 7, signDate, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "a_sign_text", DataTypeEnum.adVarChar, 255, signText, ParameterDirectionEnum.adParamInput));
			HeadWrapper.HeadLink.ExecuteProc(cmd);

			return _ProcessError("IMPORT_FILE_EDS");
		}

		public static bool SAVE_ORGANIZ_WEB(string aOper, ref int aIsn, ref string aDue, object aHighNode, object aClassifName, 
			object zipCode, object city, object address, object aFullname, object aOkpo, object inn, object aDue_region, 
			object email, object aMailForAll, object aIsnAddrCategory, object note)
		{
			if (HeadWrapper.HeadLink == null)
				return false;

			// The order of the Append calls fixes each parameter's position in the command's
			// collection.
			Command cmd = HeadWrapper.HeadLink.GetProc("SAVE_ORGANIZ_WEB");
			// aOper, aIsn and aDue are input-output, but only aIsn and aDue are read back after
			// the call.
			cmd.Parameters.Append(PG.Get(cmd, "aOper", DataTypeEnum.adVarChar, 3, aOper, ParameterDirectionEnum.adParamInputOutput));
			cmd.Parameters.Append(PG.Get(cmd, "aIsn", DataTypeEnum.adInteger, 4, aIsn, ParameterDirectionEnum.adParamInputOutput));
			cmd.Parameters.Append(PG.Get(cmd, "aDue", DataTypeEnum.adVarChar, 48, aDue, ParameterDirectionEnum.adParamInputOutput));
			cmd.Parameters.Append(PG.Get(cmd, "aHighNode", DataTypeEnum.adVarChar, 48, aHighNode, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aClassifName", DataTypeEnum.adVarChar, 255, aClassifName, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aZipCode", DataTypeEnum.adChar, 12, zipCode, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aCity", DataTypeEnum.adVarChar, 255, city, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aAddress", DataTypeEnum.adVarChar, 255, address, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aFullname", DataTypeEnum.adVarChar, 255, aFullname, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aOkpo", DataTypeEnum.adVarChar, 8, aOkpo, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aInn", DataTypeEnum.adVarChar, 64, inn, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aDue_region", DataTypeEnum.adVarChar, 48, aDue_region, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aEmail", DataTypeEnum.adVarChar, 64, email, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aMailForAll", DataTypeEnum.adInteger, 4, aMailForAll, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aIsnAddrCategory", DataTypeEnum.adInteger, 4, aIsnAddrCategory, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aNote", DataTypeEnum.adVarChar, 255, note, ParameterDirectionEnum.adParamInput));
			HeadWrapper.HeadLink.ExecuteProc(cmd);

			// Unlike the other two methods, the error text is built here directly. On failure the
			// ref arguments keep the values the caller passed in.
			if (HeadWrapper.HeadLink.ErrCode != 0)
			{
				_lastError = string.Format("Ошибка при выполнении хранимой процедуры \"SAVE_ORGANIZ_WEB\" ({0}: {1})", HeadWrapper.HeadLink.ErrCode, HeadWrapper.HeadLink.ErrText);
				return false;
			}
			// The outputs are read by parameter name from the executed command, so aIsn can come
			// back as a newly assigned identifier and aDue as its code.
			aIsn = Convert.ToInt32(cmd.Parameters["aIsn"].Value);
			aDue = Convert.ToString(cmd.Parameters["aDue"].Value);

			return true;
		}

		public static bool ADD_COVER_DOC(int aIsnDoc, string aCodes, string aCorrespNums, string aCorrespDates,
			string aIsnsContact, string aCorrespSigns, string aAnnotats)
		{
			if (HeadWrapper.HeadLink == null)
				return false;

			// These four procedure arguments are not exposed by the method and are always sent as
			// null.
			string aCard = null;
			int? aCab = null;
			string aConsists = null;
			string aNotes = null;

			Command cmd = HeadWrapper.HeadLink.GetProc("add_cover_doc");
			cmd.Parameters.Append(PG.Get(cmd, "aIsnDoc", DataTypeEnum.adInteger, 4, aIsnDoc, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aCard", DataTypeEnum.adVarChar, 48, aCard, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aCab", DataTypeEnum.adInteger, 4, aCab, ParameterDirectionEnum.adParamInput));
			// The five list-style strings and aIsnsContact each get an 8000-character slot. How
			// the items inside them are separated is decided by the caller and the procedure.
			cmd.Parameters.Append(PG.Get(cmd, "aCodes", DataTypeEnum.adVarChar, 8000, aCodes, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aCorrespNums", DataTypeEnum.adVarChar, 8000, aCorrespNums, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aCorrespDates", DataTypeEnum.adVarChar, 8000, aCorrespDates, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aCorrespSigns", DataTypeEnum.adVarChar, 8000, aCorrespSigns, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aAnnotats", DataTypeEnum.adVarChar, 8000, aAnnotats, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aConsists", DataTypeEnum.adVarChar, 8000, aConsists, ParameterDirectionEnum.adParamInput));
			cmd.Parameters.Append(PG.Get(cmd, "aNotes", DataTypeEnum.adVarChar, 8000, aNotes, ParameterDirectionEnum.adParamInput));
			// aIsnsContact is the fifth method argument but is appended last, because the
			// parameter order follows the procedure and not the method signature.
			cmd.Parameters.Append(PG.Get(cmd, "aIsnsContact", DataTypeEnum.adVarChar, 8000, aIsnsContact, ParameterDirectionEnum.adParamInput));
			HeadWrapper.HeadLink.ExecuteProc(cmd);

			// The result is whatever _ProcessError reports for this call, and no output values are
			// read back.
			return _ProcessError("ADD_COVER_DOC");
		}
	}
}
