using System;
using System.Threading.Tasks;
using System.Data;
using System.Data.Common;
using static DeloProvider.HeadWrapper;

namespace DeloProvider
{
	/// <summary>
	/// Обертка для хранимых процедур
	/// </summary>
	public static partial class AsyncStoredProcs
	{
		/// <summary>
		/// Сохранение подписи в базе из файла
		/// </summary>
		/// <param name="fileIsn">Isn файла</param>
		/// <param name="edsData">Шестнадцатеричное представление файла</param>
		/// <param name="signKindIsn">Вид подписи</param>
		/// <param name="signer">Подписал</param>
		/// <param name="signDate">Дата подписания</param>
		/// <param name="signText">Текст подписи</param>
		public static async Task ImportFileEdsAsync(int fileIsn, string edsData, int? signKindIsn, string signer, DateTime? signDate, string signText)
		{
			// The ADODB calls are synchronous, so they are moved onto a thread-pool thread to keep
			// the caller from blocking.
			await Task.Run(() =>
			{
				// The blob size must be the byte count, not the string length. The text is encoded
				// with the system ANSI code page, so the two only match for single-byte code
				// pages.
				int len = System.Text.Encoding.Default.GetByteCount(edsData);
				// The blob stores these encoded characters of the text as they are; the hex text
				// is not decoded to binary here.
				byte[] bts = System.Text.Encoding.Default.GetBytes(edsData);
				ADODB.Command proc = HeadLink.GetProc("import_file_eds");
				proc.Parameters.Append(PG.Get(proc, "aIsnRefFile", ADODB.DataTypeEnum.adInteger, 4, fileIsn));
				// The text body is sent as null, so the signature reaches the procedure only
				// through the binary blob parameter.
				proc.Parameters.Append(PG.Get<object>(proc, "aEdsBody", ADODB.DataTypeEnum.adLongVarChar, 1, DBNull.Value));
				proc.Parameters.Append(PG.Get(proc, "a_eds_body_blob", ADODB.DataTypeEnum.adLongVarBinary, len, bts));
				proc.Parameters.Append(PG.Get(proc, "a_isn_sign_kind", ADODB.DataTypeEnum.adInteger, 4, signKindIsn));
				proc.Parameters.Append(PG.Get(proc, "a_certificate_owner", ADODB.DataTypeEnum.adVarChar, 255, signer));
				proc.Parameters.Append(PG.Get(proc, "a_signing_date", ADODB.DataTypeEnum.adDBTimeStamp, 7, signDate));
				proc.Parameters.Append(PG.Get(proc, "a_sign_text", ADODB.DataTypeEnum.adVarChar, 255, signText));
				HeadLink.ExecuteProc(proc);
				// Errors from the procedure are raised only by this check after execution; the
				// name passed identifies the calling method.
				ThrowExceptionIfError("ImportFileEdsAsync");
			});
		}

		/// <summary>
		/// Сохранение документа
		/// </summary>
		/// <param name="rcIsn">Isn документа</param>
		/// <param name="aKind_Doc">Вид документа</param>
		/// <param name="description">Краткое содержание</param>
		/// <param name="category">Категории</param>
		/// <param name="securLevel">Гриф секретности</param>
		/// <param name="lockFlag">Блокировать файл</param>
		/// <param name="accessDues">Список кодов подразделений, которым необходимо дать доступ</param>
		/// <param name="dontDelFlag">Исключить файл из удаления при реорганизации</param>
		/// <param name="fileName">Выбранный файл</param>
		/// <param name="applyEds">Ход наложения ЭП на файл</param>
		/// <returns></returns>
		public static async Task<int?> SaveFileWfAsync(int rcIsn, int aKind_Doc, string description,
			string category, int? securLevel, int? lockFlag, string accessDues, int? dontDelFlag, string fileName, int applyEds)
		{
			return await Task.Run(() => 
			{
				int? aIsn_Ref_File = 0;
				ADODB.Command proc = HeadLink.GetProc("SAVE_FILE_WF");
				proc.Parameters.Append(PG.Get(proc, "action", ADODB.DataTypeEnum.adInteger, 4, 1));
				// Input-output parameter seeded with 0. Its returned value is not read; the new id
				// comes from the lookup after execution.
				proc.Parameters.Append(PG.Get(proc, "aISN_REF_FILE", ADODB.DataTypeEnum.adInteger, 4, aIsn_Ref_File, ADODB.ParameterDirectionEnum.adParamInputOutput));
				proc.Parameters.Append(PG.Get(proc, "aISN_RC", ADODB.DataTypeEnum.adInteger, 4, rcIsn));
				proc.Parameters.Append(PG.Get(proc, "aKind_Doc", ADODB.DataTypeEnum.adInteger, 4, aKind_Doc));
				proc.Parameters.Append(PG.Get(proc, "aDescription", ADODB.DataTypeEnum.adVarChar, 255, description));
				proc.Parameters.Append(PG.Get(proc, "aCategory", ADODB.DataTypeEnum.adVarChar, 64, category));
				proc.Parameters.Append(PG.Get(proc, "aSecur", ADODB.DataTypeEnum.adInteger, 4, securLevel));
				proc.Parameters.Append(PG.Get(proc, "aLockFlag", ADODB.DataTypeEnum.adInteger, 4, lockFlag));
				proc.Parameters.Append(PG.Get(proc, "aFileAccessDues", ADODB.DataTypeEnum.adVarChar, 8000, accessDues));
				proc.Parameters.Append(PG.Get(proc, "aDontDelFlag", ADODB.DataTypeEnum.adInteger, 4, dontDelFlag));
				proc.Parameters.Append(PG.Get(proc, "aFilename", ADODB.DataTypeEnum.adVarChar, 2000, fileName));
				proc.Parameters.Append(PG.Get(proc, "aApply_eds", ADODB.DataTypeEnum.adInteger, 4, applyEds));
				HeadLink.ExecuteProc(proc);
				ThrowExceptionIfError("SaveFileWfAsync");
				// The id is fetched by a separate query on the document, so it must run after the
				// procedure has completed and been checked.
				return StoredProcs.GetLastFileIsn(rcIsn);
			});
		}
	}
}
