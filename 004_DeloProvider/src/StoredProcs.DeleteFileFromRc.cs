using System.Linq;

using ADODB;


namespace DeloProvider
{
    public static partial class StoredProcs
    {
        /// <summary>
        /// Удаляет файл из РК
        /// </summary>
        /// <param name="fileIsn">ISN_REF_FILE файла</param>
        /// <param name="rcIsn">ISN_RC РК, из которой удаляется файл</param>
        /// <param name="aKind_Doc">ISN_KIND_DOC от вида документа (тип документа)</param>
        /// <param name="description">Описание</param>
        /// <param name="category">Категория</param>
        /// <param name="securLevel">Уровень доступа</param>
        /// <param name="lockFlag">Блокирован. Возможные значения={0;1}</param>
        /// <param name="accessDues">Требуемые линейки</param>
        /// <param name="dontDelFlag">Не удалять. Возможные значения={0;1}</param>
        /// <param name="fileName">Имя файла</param>
        /// <param name="applyEds">
        /// Создание "Квиточка" об ознакомлениии для файла не из DeloDalsaNia. 
        /// Сразу можно передать сгенерированный, подписанный исполнителем ДЛ.
        /// Делает после сохранения файла в РК, но до предыдущих блоков этой процедуры, если не было ошибки сохранения
        /// </param>
        public static bool DeleteFileFromRc(
            int fileIsn,
            int rcIsn,
            int aKind_Doc,
            string description,
            string category,
            int? securLevel,
            int? lockFlag,
            string accessDues,
            int? dontDelFlag,
            string fileName,
            int applyEds
            )
        {
            // Checks the head connection before HeadLink is used to build and run the command.
            CheckHead();

            dynamic cmd = HeadWrapper.HeadLink.GetProc("SAVE_FILE_WF");

            dynamic param;

            param = cmd.Parameters;
            // The "action" value 0 is what makes SAVE_FILE_WF delete rather than save; parameters
            // are appended in the order the procedure declares them, so the sequence must not
            // change.
            param.Append(PG.Get(cmd, "action", DataTypeEnum.adInteger, 4, 0));
            param = cmd.Parameters;
            // Passed as input-output because the procedure may write the file ISN back, though
            // this method never reads it.
            param.Append(PG.Get(cmd, "aISN_REF_FILE", DataTypeEnum.adInteger, 4, fileIsn, ParameterDirectionEnum.adParamInputOutput));
            param = cmd.Parameters;
            param.Append(PG.Get(cmd, "aISN_RC", DataTypeEnum.adInteger, 4, rcIsn));
            param = cmd.Parameters;
            param.Append(PG.Get(cmd, "aKind_Doc", DataTypeEnum.adInteger, 4, aKind_Doc));
            param = cmd.Parameters;
            // ADO sizes here (255, 64, 8000, 2000) must match the procedure's declared lengths;
            // longer strings are not trimmed on this side.
            param.Append(PG.Get(cmd, "aDescription", DataTypeEnum.adVarChar, 255, description));      
            param = cmd.Parameters;
            param.Append(PG.Get(cmd, "aCategory", DataTypeEnum.adVarChar, 64, category));    
            param = cmd.Parameters;
            // Nullable values go through as they are, so a null reaches the procedure as a missing
            // value instead of 0.
            param.Append(PG.Get(cmd, "aSecur", DataTypeEnum.adInteger, 4, securLevel));
            param = cmd.Parameters;
            param.Append(PG.Get(cmd, "aLockFlag", DataTypeEnum.adInteger, 4, lockFlag));
            param = cmd.Parameters;
            param.Append(PG.Get(cmd, "aFileAccessDues", DataTypeEnum.adVarChar, 8000, accessDues));    
            param = cmd.Parameters;
            param.Append(PG.Get(cmd, "aDontDelFlag", DataTypeEnum.adInteger, 4, dontDelFlag));
            param = cmd.Parameters;
            param.Append(PG.Get(cmd, "aFilename", DataTypeEnum.adVarChar, 2000, fileName));     
            param = cmd.Parameters;
            param.Append(PG.Get(cmd, "aApply_eds", DataTypeEnum.adInteger, 4, applyEds));
#pragma warning disable CS0618 // Тип или член устарел
            // The suppressed CS0618 comes from ExecuteProc being marked obsolete; the call is kept
            // as is.
            HeadWrapper.HeadLink.ExecuteProc(cmd);
#pragma warning restore CS0618 // Тип или член устарел

            // The result comes from _ProcessError, not from ExecuteProc, and the method name is
            // passed so an error can be traced to this call.
            return _ProcessError("DeleteFileFromRc");
        }
    }
}
