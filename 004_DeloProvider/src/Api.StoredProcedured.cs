using System;
using System.Linq;
using System.Windows.Forms;
using System.Security.Principal;
using ADODB;
using EdExtensions;

namespace DeloProvider
{
    /// <summary>
    /// Содержит методы вызова хранимых процедур БД
    /// </summary>
    public static partial class StoredProcs
    {
        #region Методы

        /// <summary>
        /// Осуществляет редактирование информации об исходящем документе (в том числе приложениях, их содержимом).
        /// </summary>
        /// <param name="a_isn_doc">oid.isn_document. ИСН исходящего документа, для которого надо внести изменения</param>
        /// <param name="a_isn_ref_send">RefSend.isn_ref. ИСН записи. Отправленные по которой адресаты должны быть проигнорированы при выпаке адресов реципиентов (берутся из расширения).</param>
        /// <param name="a_card">oid.card_id. Идентификатор РКПД исходящего документа. Не используется</param>
        /// <param name="a_cab">Кабинет, с которого вносятся изменения</param>
        /// <param name="a_isn_contact">Процедура игнорирует значение параметра. Всегда используется значение для текущего сотрудника.</param>
        /// <param name="a_send_date">oid.send_date_time. Дата и время отправки</param>
        /// <param name="a_send_person">oid.local_send_person. Отправитель</param>
        /// <param name="a_isn_delivery">oid.isn_delivery. ИСН способа доставки</param>
        /// <param name="a_sending_type">Признак типа отправки исходящего документа. Возможные значения:<ul><li>2 - заказное</li><li>1 - курьерское</li><li>0 - обычное</li></ul></param>
        /// <param name="a_note">Примечание к заданию на доставку (oid.comment)</param>
        /// <param name="a_reg_n">oid.client_id. Исходящий документ клиента, к которому относится данный исходящий документ</param>
        /// <param name="a_reg_date">oid.client_date. Дата исходящего документа клиента, к которому относится данный исходящий документ</param>
        /// <param name="a_answer">Признак того, что документ является ответом на мероприятие (0 - не является, 1 - является)</param>
        public static bool EDIT_OUTER_SEND( 
            int a_isn_doc, 
            object a_isn_ref_send, 
            string a_card,
            int? a_cab, 
            object a_isn_contact, 
            object a_send_date,
            object a_send_person, 
            object a_isn_delivery, 
            int a_sending_type, 
            string a_note,
            object a_reg_n, 
            object a_reg_date, 
            int a_answer)
        {
            // Without a database connection nothing is called and _lastError is left unchanged, so
            // false here carries no error text.
            if (HeadWrapper.HeadLink == null)
                return false;

            // The typed result is dynamic because FormatValue yields either the formatted string
            // or Convert.DBNull; the comparison with DBNull below depends on that.
            dynamic send_date = PG.FormatValue(a_send_date, 20, "yyyyMMdd HH:mm:ss");

            Command cmd = HeadWrapper.HeadLink.GetProc("edit_outer_send");

            cmd.Parameters.Append(PG.Get(cmd, "a_isn_doc", DataTypeEnum.adInteger, 4, a_isn_doc, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_isn_ref_send", DataTypeEnum.adInteger, 4, a_isn_ref_send, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_card", DataTypeEnum.adVarChar, 48, a_card, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_cab", DataTypeEnum.adInteger, 4, a_cab, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_isn_contact", DataTypeEnum.adInteger, 4, a_isn_contact, ParameterDirectionEnum.adParamInput));
            // FormatValue gives "yyyyMMdd HH:mm:ss"; the first 15 characters keep date, hour and
            // minutes, and "00" replaces the seconds, so "20240315 14:27:53" is sent as "20240315
            // 14:2700". Only a DBNull result skips the cast and Substring, so any other non-string
            // result or a string shorter than 15 characters throws here.
            cmd.Parameters.Append(PG.Get(cmd, "a_send_date", DataTypeEnum.adVarChar, 20, send_date == Convert.DBNull ? Convert.DBNull : String.Format("{0}00", ((String)send_date).Substring(0, 15)), ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_send_person", DataTypeEnum.adVarChar, 64, a_send_person, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_isn_delivery", DataTypeEnum.adInteger, 4, a_isn_delivery, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_sending_type", DataTypeEnum.adInteger, 4, a_sending_type, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_note", DataTypeEnum.adVarChar, 2000, a_note, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_reg_n", DataTypeEnum.adVarChar, 64, a_reg_n, ParameterDirectionEnum.adParamInput));
            // This overload of PG.Get also takes the date format "yyyyMMdd", so the client date is
            // sent without a time part.
            cmd.Parameters.Append(PG.Get(cmd, "a_reg_date", DataTypeEnum.adVarChar, 20, a_reg_date, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_answer", DataTypeEnum.adInteger, 4, a_answer, ParameterDirectionEnum.adParamInput));

            // Failures are not thrown here; they are read back afterwards through _ProcessError.
            HeadWrapper.HeadLink.ExecuteProc(cmd);

            // The tag passed in is the procedure name used in the error text, so it differs from
            // the lower-case overload.
            return _ProcessError("EDIT_OUTER_SEND");
        }


/// <summary>
/// Same call to edit_outer_send as EDIT_OUTER_SEND, but it takes a nullable DateTime and keeps the
/// seconds of the send date.
/// </summary>
public static bool edit_outer_send(
            int a_isn_doc, 
            object a_isn_ref_send, 
            string a_card,
            int? a_cab, 
            object a_isn_contact, 
            DateTime? aDate,
            object a_send_person, 
            object a_isn_delivery, 
            int a_sending_type, 
            string a_note,
            object a_reg_n, 
            object a_reg_date, 
            int a_answer)
        {
            // Without a connection the call returns false and no error text is recorded.
            if (HeadWrapper.HeadLink == null)
                return false;

            // aDate is nullable; the DBNull check below only works if FormatValue returns
            // Convert.DBNull for a missing value.
            dynamic send_date = PG.FormatValue(aDate, 20, "yyyyMMdd HH:mm:ss");

            Command cmd = HeadWrapper.HeadLink.GetProc("edit_outer_send");

            cmd.Parameters.Append(PG.Get(cmd, "a_isn_doc", DataTypeEnum.adInteger, 4, a_isn_doc, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_isn_ref_send", DataTypeEnum.adInteger, 4, a_isn_ref_send, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_card", DataTypeEnum.adVarChar, 48, a_card, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_cab", DataTypeEnum.adInteger, 4, a_cab, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_isn_contact", DataTypeEnum.adInteger, 4, a_isn_contact, ParameterDirectionEnum.adParamInput));
            // Unlike EDIT_OUTER_SEND, the formatted date is passed unchanged with its seconds, and
            // no direction is given, so PG.Get picks the default direction for this parameter.
            cmd.Parameters.Append(PG.Get(cmd, "a_send_date", DataTypeEnum.adVarChar, 20, send_date == Convert.DBNull ? Convert.DBNull : send_date));
            cmd.Parameters.Append(PG.Get(cmd, "a_send_person", DataTypeEnum.adVarChar, 64, a_send_person, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_isn_delivery", DataTypeEnum.adInteger, 4, a_isn_delivery, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_sending_type", DataTypeEnum.adInteger, 4, a_sending_type, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_note", DataTypeEnum.adVarChar, 2000, a_note, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_reg_n", DataTypeEnum.adVarChar, 64, a_reg_n, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_reg_date", DataTypeEnum.adVarChar, 20, a_reg_date, "yyyyMMdd", ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "a_answer", DataTypeEnum.adInteger, 4, a_answer, ParameterDirectionEnum.adParamInput));

            HeadWrapper.HeadLink.ExecuteProc(cmd);

            return _ProcessError("edit_outer_send");
        }



        /// <summary>
        /// Выполняет резервирование регистрационного номера для исходящего документа.
        /// </summary>
        /// <param name="docGroupDue">RC_DOCGROUP.NAME. Группа назначения, для которой резервируется номер</param>
        /// <param name="year">ROUTECARD.REG_YEAR. Год регистрации</param>
        /// <param name="cardId">ROUTECARD.CARD_ID. Карточка, для которой был зарезервирован номер</param>
        /// <param name="orderNum">Резервируемый порядковый номер</param>
        /// <param name="freeNum">Резервируемый свободный номер</param>
        /// <returns>true - в случае успеха</returns>
        public static bool RESERVE_NUM(string docGroupDue, int year, string cardId, ref int? orderNum, ref string freeNum)
        {
            // Without a connection orderNum and freeNum are left as the caller passed them.
            if (HeadWrapper.HeadLink == null)
                return false;

            // The procedure is always called with an empty session, so reservations are not tied
            // to a session.
            string sessionId = null;

            Command cmd = HeadWrapper.HeadLink.GetProc("RESERVE_NUM");

            // "N" selects the reserve operation of the procedure; ReturnNum sends "R" to
            // RETURN_NUM.
            cmd.Parameters.Append(PG.Get(cmd, "aOper", DataTypeEnum.adVarChar, 2, "N", ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "aDueDocgroup", DataTypeEnum.adVarChar, 48, docGroupDue, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "aYear", DataTypeEnum.adInteger, 4, year, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "card_id", DataTypeEnum.adVarChar, 48, cardId, ParameterDirectionEnum.adParamInput));
            // Input-output, so the caller's current values also reach the procedure; a null
            // orderNum is passed as it stands.
            cmd.Parameters.Append(PG.Get(cmd, "aOrderNum", DataTypeEnum.adInteger, 4, orderNum, ParameterDirectionEnum.adParamInputOutput));
            cmd.Parameters.Append(PG.Get(cmd, "aFreeNum", DataTypeEnum.adVarChar, 64, freeNum, ParameterDirectionEnum.adParamInputOutput));
            // Always null here, since the method has no way to receive a session id.
            cmd.Parameters.Append(PG.Get(cmd, "aSessionId", DataTypeEnum.adVarChar, 255, sessionId, ParameterDirectionEnum.adParamInput));

            HeadWrapper.HeadLink.ExecuteProc(cmd);

            // This method checks ErrCode itself instead of calling _ProcessError, so the out
            // values are read only when the call succeeded.
            if (HeadWrapper.HeadLink.ErrCode != 0)
            {
                // The text stays in _lastError for the caller; true and false are the only signal
                // the method returns.
                _lastError = String.Format("Ошибка при выполнении хранимой процедуры 'RESERVE_NUM' ({0}: {1})", HeadWrapper.HeadLink.ErrCode, HeadWrapper.HeadLink.ErrText);
                return false;
            }

            // Read only after a zero ErrCode; on failure the ref arguments keep what the caller
            // passed in. Convert.ToInt32 turns a DBNull output into an exception, not into null,
            // although orderNum is nullable.
            orderNum = Convert.ToInt32(cmd.Parameters["aOrderNum"].Value);
            // Convert.ToString of a DBNull output gives an empty string rather than null.
            freeNum = Convert.ToString(cmd.Parameters["aFreeNum"].Value);

            return true;
        }

        /// <summary>
        /// Возвращает регистрационный номер
        /// </summary>
        /// <param name="docGroupDue">RC_DOCGROUP.NAME. Группа назначения, зарезервированный для которой номер возвращается</param>
        /// <param name="year">ROUTECARD.REG_YEAR. Год регистрации</param>
        /// <param name="orderNum">Возвращаемый порядковый номер</param>
        public static bool ReturnNum(string docGroupDue, int year, int orderNum)
        {
            // Without a connection nothing is returned to the pool and false is returned.
            if (HeadWrapper.HeadLink == null)
                return false;

            string freeNum = null;

            Command cmd = HeadWrapper.HeadLink.GetProc("RETURN_NUM");

            cmd.Parameters.Append(PG.Get(cmd, "aOper", DataTypeEnum.adVarChar, 2, "R", ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "aDueDocgroup", DataTypeEnum.adVarChar, 48, docGroupDue, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "aYear", DataTypeEnum.adInteger, 4, year, ParameterDirectionEnum.adParamInput));
            cmd.Parameters.Append(PG.Get(cmd, "aOrderNum", DataTypeEnum.adInteger, 4, orderNum, ParameterDirectionEnum.adParamInput));
            // The free-number slot is filled from freeNum, which is always null, so no free
            // number is ever returned by this method.
            cmd.Parameters.Append(PG.Get(cmd, "aFreeNum", DataTypeEnum.adVarChar, 64, freeNum, ParameterDirectionEnum.adParamInput));

            HeadWrapper.HeadLink.ExecuteProc(cmd);

            if (HeadWrapper.HeadLink.ErrCode != 0)
            {
                // The message names 'ReturnNum' while the procedure called is RETURN_NUM.
                _lastError = String.Format("Ошибка при выполнении хранимой процедуры 'ReturnNum' ({0}: {1})", HeadWrapper.HeadLink.ErrCode, HeadWrapper.HeadLink.ErrText);
                return false;
            }

            return true;
        }

        #endregion
    }
}
