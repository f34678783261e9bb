using System;
using System.Linq;
using System.Threading.Tasks;
using ADODB;

namespace DeloProvider
{
    /// <summary>
    /// Asynchronous methods that run stored procedures on a background task.
    /// </summary>
    public static partial class AsyncStoredProcs
    {
        /// <summary>
        /// Add forward.
        /// </summary>
        /// <param name="rcIsn">Document ISN;</param>
        /// <param name="cardDue">Adressee ISN in lshifr format;</param>
        /// <param name="cabIsn">Theadressee's card ISN;</param>
        /// <param name="adrDues">Sendee lshifrs;</param>
        /// <returns>Task.</returns>
        public static async Task AddForwardAsync(int rcIsn, string cardDue, int cabIsn, string adrDues)
        {
            // Task.Run moves the blocking ADODB call off the caller's thread; each call builds a
            // fresh Command, so nothing is shared between calls.
            await Task.Run(() =>
            {
                Command link = HeadWrapper.HeadLink.GetProc("add_forward");
                link.Parameters.Append(PG.Get<int>(link, "aIsnDoc", DataTypeEnum.adInteger, 4, rcIsn));
                link.Parameters.Append(PG.Get<string>(link, "acard", DataTypeEnum.adVarChar, 48, cardDue));
                link.Parameters.Append(PG.Get<int>(link, "acab", DataTypeEnum.adInteger, 4, cabIsn));
                link.Parameters.Append(PG.Get<string>(link, "codes", DataTypeEnum.adVarChar, 2000, adrDues));

                // Execution errors are not read from the return value here; they are checked
                // separately in the next step.
                HeadWrapper.HeadLink.ExecuteProc(link);

                // The method name is passed so a raised exception identifies which wrapper failed.
                ThrowExceptionIfError("AddForwardAsync");
            });
        }

        /// <summary>
        /// Add rubrics.
        /// </summary>
        /// <param name="rcIns">Document ISN;</param>
        /// <param name="codes">Rubric codes;</param>
        /// <param name="acard">Document card ISN;</param>
        /// <returns>Task.</returns>
        public static async Task AddRubricAsync(int rcIns, string codes, string acard)
        {
            await Task.Run(() =>
            {
                Command link = HeadWrapper.HeadLink.GetProc("add_rubric");
                link.Parameters.Append(PG.Get<int>(link, "aIsnDoc", DataTypeEnum.adInteger, 4, rcIns));
                link.Parameters.Append(PG.Get<string>(link, "codes", DataTypeEnum.adVarChar, 2000, codes));
                link.Parameters.Append(PG.Get<string>(link, "acard", DataTypeEnum.adVarChar, 48, acard));

                HeadWrapper.HeadLink.ExecuteProc(link);

                ThrowExceptionIfError("AddRubricAsync");
            });
        }

        /// <summary>
        /// Reserves number for DocGroup.
        /// </summary>
        /// <param name="docGroupDue">DocGroup lshifr;</param>
        /// <param name="year">Year;</param>
        /// <param name="cardId">Card id.</param>
        /// <returns>ReservedNum.</returns>
        public static async Task<ReservedNum> ReserveNumAsync(string docGroupDue, int year, string cardId)
        {
            return await Task.Run<ReservedNum>(() =>
            {
                Command link = HeadWrapper.HeadLink.GetProc("RESERVE_NUM");
                // The operation code "N" is paired with RESERVE_NUM, while ReturnNumAsync passes
                // "R" to RETURN_NUM.
                link.Parameters.Append(PG.Get<string>(link, "aOper", DataTypeEnum.adVarChar, 2, "N"));
                link.Parameters.Append(PG.Get<string>(link, "aDueDocgroup", DataTypeEnum.adVarChar, 48, docGroupDue));
                link.Parameters.Append(PG.Get<int>(link, "aYear", DataTypeEnum.adInteger, 4, year));
                link.Parameters.Append(PG.Get<string>(link, "card_id", DataTypeEnum.adVarChar, 48, cardId));
                // Sent as 0 and overwritten by the procedure with the reserved order number.
                link.Parameters.Append(PG.Get<int?>(link, "aOrderNum", DataTypeEnum.adInteger, 4, 0, ParameterDirectionEnum.adParamInputOutput));
                // Sent as null; the procedure fills it with the free number text, up to 64
                // characters.
                link.Parameters.Append(PG.Get<string>(link, "aFreeNum", DataTypeEnum.adVarChar, 64, null, ParameterDirectionEnum.adParamInputOutput));
                link.Parameters.Append(PG.Get<string>(link, "aSessionId", DataTypeEnum.adVarChar, 255, null));

                HeadWrapper.HeadLink.ExecuteProc(link);

                ThrowExceptionIfError("ReserveNumAsync");

                // The output parameter is read only after ThrowExceptionIfError, so a failed
                // reservation throws instead of returning a number. Convert.ToInt32 turns a DBNull
                // output into an exception, so orderNum is never null here even though it is
                // declared nullable.
                int? orderNum = Convert.ToInt32(link.Parameters["aOrderNum"].Value);
                // Convert.ToString of a DBNull output gives an empty string, so freeNum is never
                // null.
                string freeNum = Convert.ToString(link.Parameters["aFreeNum"].Value);

                return new ReservedNum(orderNum, freeNum);
            });
        }

        /// <summary>
        /// Returns number for DocGroup.
        /// </summary>
        /// <param name="docGroupDue">DocGroup lshifr;</param>
        /// <param name="year">Year;</param>
        /// <param name="orderNum">Order number.</param>
        /// <returns>Task&lt;bool&gt;.</returns>
        public static async Task<bool> ReturnNumAsync(string docGroupDue, int year, int orderNum)
        {
            return await Task.Run<bool>(() =>
            {
                Command link = HeadWrapper.HeadLink.GetProc("RETURN_NUM");
                link.Parameters.Append(PG.Get<string>(link, "aOper", DataTypeEnum.adVarChar, 2, "R"));
                link.Parameters.Append(PG.Get<string>(link, "aDueDocgroup", DataTypeEnum.adVarChar, 48, docGroupDue));
                link.Parameters.Append(PG.Get<int>(link, "aYear", DataTypeEnum.adInteger, 4, year));
                link.Parameters.Append(PG.Get<int>(link, "aOrderNum", DataTypeEnum.adInteger, 4, orderNum));
                link.Parameters.Append(PG.Get<string>(link, "aFreeNum", DataTypeEnum.adVarChar, 64, null));
                
                HeadWrapper.HeadLink.ExecuteProc(link);

                ThrowExceptionIfError("ReturnNumAsync");

                // Always true once the error check has passed; failure is reported only by the
                // exception.
                return true;
            });
        }

        /// <summary>
        /// Add covering document.
        /// </summary>
        /// <param name="aIsnDoc">Document ISN;</param>
        /// <param name="aCodes">Addressee ISNs in lshifr format;</param>
        /// <param name="aCorrespNums">NIN numbers;</param>
        /// <param name="aCorrespDate">NIN date;</param>
        /// <param name="aIsnsContact">Addressee ISNs in CARD_ fotmat;</param>
        /// <param name="aCorrespSigns">Signer;</param>
        /// <param name="aAnnotats">Document outpcontent;</param>
        /// <param name="aNotes">Notes.</param>
        /// <returns>Task.</returns>
        public static async Task AddCoverDocAsync(int aIsnDoc, string aCodes, string aCorrespNums, DateTime aCorrespDate, string aIsnsContact, 
                    string aCorrespSigns, string aAnnotats, string aNotes)
        {
            await Task.Run(() =>
            {
                // aCard, aCab and aConsists are never set from arguments, so the procedure always
                // receives nulls for them.
                string aCard = null;
                int? aCab = null;
                string aConsists = null;

                //формирование команды

                Command link = HeadWrapper.HeadLink.GetProc("add_cover_doc");

                // Parameters are appended in the order the procedure declares them; ADODB binds
                // them by position, so reordering these lines would pass values to the wrong
                // arguments.
                link.Parameters.Append(PG.Get<int>(link, "aIsnDoc", DataTypeEnum.adInteger, 4, aIsnDoc));
                link.Parameters.Append(PG.Get<string>(link, "aCard", DataTypeEnum.adVarChar, 48, aCard));
                link.Parameters.Append(PG.Get<int?>(link, "aCab", DataTypeEnum.adInteger, 4, aCab));

                link.Parameters.Append(PG.Get<string>(link, "aCodes", DataTypeEnum.adVarChar, 8000, aCodes));
                link.Parameters.Append(PG.Get<string>(link, "aCorrespNums", DataTypeEnum.adVarChar, 8000, aCorrespNums));
                // The date goes as text in yyyyMMdd form, for example 5 March 2024 becomes
                // "20240305", under a parameter named in the plural.
                link.Parameters.Append(PG.Get<DateTime>(link, "aCorrespDates", DataTypeEnum.adVarChar, 8000, aCorrespDate, "yyyyMMdd"));

                link.Parameters.Append(PG.Get<string>(link, "aCorrespSigns", DataTypeEnum.adVarChar, 8000, aCorrespSigns));

                link.Parameters.Append(PG.Get<string>(link, "aAnnotats", DataTypeEnum.adVarChar, 8000, aAnnotats));
                link.Parameters.Append(PG.Get<string>(link, "aConsists", DataTypeEnum.adVarChar, 8000, aConsists));
                link.Parameters.Append(PG.Get<string>(link, "aNotes", DataTypeEnum.adVarChar, 8000, aNotes));

                link.Parameters.Append(PG.Get<string>(link, "aIsnsContact", DataTypeEnum.adVarChar, 8000, aIsnsContact));
                
                HeadWrapper.HeadLink.ExecuteProc(link);
                
                ThrowExceptionIfError("AddCoverDocAsync");
            });
        }

        /// <summary>
        /// Runs SAVE_CONTACT_WEB and returns the contact ISN the procedure reports, which may
        /// differ from the one passed in when a new contact is created.
        /// </summary>
        public static async Task<int> SaveContactWebAsync(string as_oper, int al_isn_contact, string as_due, string as_due_organiz, string as_surname, 
            string as_surname_dp, string as_duty, string as_department, string aPhoneLocal, string aPhone, string aFax, string aEmail, string aNote)
        {
            await Task.Run(() =>
            {
                Command link = HeadWrapper.HeadLink.GetProc("SAVE_CONTACT_WEB");

                // Several parameters are input-output, but only al_isn_contact is read back after
                // execution.
                link.Parameters.Append(PG.Get<string>(link, "as_oper", DataTypeEnum.adVarChar, 3, as_oper, ParameterDirectionEnum.adParamInputOutput));
                link.Parameters.Append(PG.Get<int>(link, "al_isn_contact", DataTypeEnum.adInteger, 4, al_isn_contact, ParameterDirectionEnum.adParamInputOutput));
                link.Parameters.Append(PG.Get<string>(link, "as_due", DataTypeEnum.adVarChar, 48, as_due, ParameterDirectionEnum.adParamInputOutput));
                link.Parameters.Append(PG.Get<string>(link, "as_due_organiz", DataTypeEnum.adVarChar, 48, as_due_organiz));
                link.Parameters.Append(PG.Get<string>(link, "as_surname", DataTypeEnum.adVarChar, 64, as_surname));
                link.Parameters.Append(PG.Get<string>(link, "as_surname_dp", DataTypeEnum.adVarChar, 64, as_surname_dp, ParameterDirectionEnum.adParamInputOutput));
                link.Parameters.Append(PG.Get<string>(link, "as_duty", DataTypeEnum.adVarChar, 255, as_duty));
                link.Parameters.Append(PG.Get<string>(link, "as_department", DataTypeEnum.adVarChar, 255, as_department));
                link.Parameters.Append(PG.Get<string>(link, "aPhoneLocal", DataTypeEnum.adVarChar, 24, aPhoneLocal));
                link.Parameters.Append(PG.Get<string>(link, "aPhone", DataTypeEnum.adVarChar, 24, aPhone));
                link.Parameters.Append(PG.Get<string>(link, "aFax", DataTypeEnum.adVarChar, 24, aFax));
                link.Parameters.Append(PG.Get<string>(link, "aEmail", DataTypeEnum.adVarChar, 64, aEmail));
                link.Parameters.Append(PG.Get<string>(link, "aNote", DataTypeEnum.adVarChar, 2000, aNote));

                HeadWrapper.HeadLink.ExecuteProc(link);

                ThrowExceptionIfError("SaveContactWebAsync");

                // The lambda writes back to the captured parameter, so the value returned below is
                // the ISN read from the output parameter after the procedure ran, not the one
                // passed in.
                al_isn_contact = Convert.ToInt32(link.Parameters["al_isn_contact"].Value);
            });

            // Reached only after the awaited task finished, so al_isn_contact already holds the
            // value written inside the lambda; if the procedure or the error check threw, the
            // exception surfaces from the await instead.
            return al_isn_contact;
        }
    }
}
