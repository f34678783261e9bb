/*
 * Each method runs one stored procedure. It gets a Command by name from
 * HeadWrapper.HeadLink.GetProc, appends parameters built by PG.Get, runs it with ExecuteProc, and
 * then calls ThrowExceptionIfError with its own name. All of this runs inside Task.Run, so the
 * blocking ADO calls happen on a thread-pool thread while the caller awaits. Results come back
 * through input-output parameters that are read only after the error check: ReserveNumAsync reads
 * aOrderNum and aFreeNum, and SaveContactWebAsync reads al_isn_contact. ReserveNumAsync and
 * ReturnNumAsync send the same parameter layout and differ in the procedure name and the aOper
 * code.
 */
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
            // The await finishes when the procedure call inside the lambda returns. Any exception
            // thrown there faults the task and is rethrown to the caller at this await.
            await Task.Run(() =>
            {
                // The Command comes back without parameters, so every parameter the procedure
                // expects is appended below, each with its ADO type and size.
                Command cmd = HeadWrapper.HeadLink.GetProc("add_forward");
                cmd.Parameters.Append(PG.Get<int>(cmd, "aIsnDoc", DataTypeEnum.adInteger, 4, rcIsn));
                cmd.Parameters.Append(PG.Get<string>(cmd, "acard", DataTypeEnum.adVarChar, 48, cardDue));
                cmd.Parameters.Append(PG.Get<int>(cmd, "acab", DataTypeEnum.adInteger, 4, cabIsn));
                cmd.Parameters.Append(PG.Get<string>(cmd, "codes", DataTypeEnum.adVarChar, 2000, adrDues));

                HeadWrapper.HeadLink.ExecuteProc(cmd);

                // This is called after ExecuteProc and is given the method name, which is passed
                // as its only argument.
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
                // This follows the same sequence as AddForwardAsync: get the command, append the
                // document ISN, codes and card, execute, then check for errors.
                Command cmd = HeadWrapper.HeadLink.GetProc("add_rubric");
                cmd.Parameters.Append(PG.Get<int>(cmd, "aIsnDoc", DataTypeEnum.adInteger, 4, rcIns));
                cmd.Parameters.Append(PG.Get<string>(cmd, "codes", DataTypeEnum.adVarChar, 2000, codes));
                cmd.Parameters.Append(PG.Get<string>(cmd, "acard", DataTypeEnum.adVarChar, 48, acard));

                HeadWrapper.HeadLink.ExecuteProc(cmd);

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
                Command cmd = HeadWrapper.HeadLink.GetProc("RESERVE_NUM");
                // The operation code is fixed to "N" here. ReturnNumAsync sends "R" in the same
                // parameter to RETURN_NUM.
                cmd.Parameters.Append(PG.Get<string>(cmd, "aOper", DataTypeEnum.adVarChar, 2, "N"));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aDueDocgroup", DataTypeEnum.adVarChar, 48, docGroupDue));
                cmd.Parameters.Append(PG.Get<int>(cmd, "aYear", DataTypeEnum.adInteger, 4, year));
                cmd.Parameters.Append(PG.Get<string>(cmd, "card_id", DataTypeEnum.adVarChar, 48, cardId));
                // aOrderNum is sent as 0 and aFreeNum as null, both as input-output, so the
                // procedure can write the reserved values back. They are read from cmd.Parameters
                // after execution.
                cmd.Parameters.Append(PG.Get<int?>(cmd, "aOrderNum", DataTypeEnum.adInteger, 4, 0, ParameterDirectionEnum.adParamInputOutput));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aFreeNum", DataTypeEnum.adVarChar, 64, null, ParameterDirectionEnum.adParamInputOutput));
                // aSessionId is always sent as null by this method.
                cmd.Parameters.Append(PG.Get<string>(cmd, "aSessionId", DataTypeEnum.adVarChar, 255, null));

                HeadWrapper.HeadLink.ExecuteProc(cmd);

                ThrowExceptionIfError("ReserveNumAsync");

                // orderNum is declared nullable, but it is assigned from Convert.ToInt32, so it
                // always holds an integer when the ReservedNum is built.
                int? orderNum = Convert.ToInt32(cmd.Parameters["aOrderNum"].Value);
                string freeNum = Convert.ToString(cmd.Parameters["aFreeNum"].Value);

                // ReservedNum is built from the two values that the procedure wrote back.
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
            // Nothing is read back from the command; the result depends only on whether the steps
            // complete.
            return await Task.Run<bool>(() =>
            {
                Command cmd = HeadWrapper.HeadLink.GetProc("RETURN_NUM");
                cmd.Parameters.Append(PG.Get<string>(cmd, "aOper", DataTypeEnum.adVarChar, 2, "R"));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aDueDocgroup", DataTypeEnum.adVarChar, 48, docGroupDue));
                cmd.Parameters.Append(PG.Get<int>(cmd, "aYear", DataTypeEnum.adInteger, 4, year));
                // Here aOrderNum is input only; it carries the number to give back, such as the
                // order number that ReserveNumAsync returned.
                cmd.Parameters.Append(PG.Get<int>(cmd, "aOrderNum", DataTypeEnum.adInteger, 4, orderNum));
                // aFreeNum is always sent as null and is input only in this call.
                cmd.Parameters.Append(PG.Get<string>(cmd, "aFreeNum", DataTypeEnum.adVarChar, 64, null));
                
                HeadWrapper.HeadLink.ExecuteProc(cmd);

                ThrowExceptionIfError("ReturnNumAsync");

                // True is the only value this method can return. An exception from the calls above
                // faults the task instead of producing false.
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
                // aCard, aCab and aConsists are never assigned anything but null. They are still
                // appended below, so the procedure receives nulls for them.
                string aCard = null;
                int? aCab = null;
                string aConsists = null;

                //формирование команды

                Command cmd = HeadWrapper.HeadLink.GetProc("add_cover_doc");

                cmd.Parameters.Append(PG.Get<int>(cmd, "aIsnDoc", DataTypeEnum.adInteger, 4, aIsnDoc));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aCard", DataTypeEnum.adVarChar, 48, aCard));
                cmd.Parameters.Append(PG.Get<int?>(cmd, "aCab", DataTypeEnum.adInteger, 4, aCab));

                cmd.Parameters.Append(PG.Get<string>(cmd, "aCodes", DataTypeEnum.adVarChar, 8000, aCodes));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aCorrespNums", DataTypeEnum.adVarChar, 8000, aCorrespNums));
                // The single date is sent as text in a varchar parameter named aCorrespDates,
                // using the format string yyyyMMdd: a four-digit year, then a two-digit month and
                // day, with no separators.
                cmd.Parameters.Append(PG.Get<DateTime>(cmd, "aCorrespDates", DataTypeEnum.adVarChar, 8000, aCorrespDate, "yyyyMMdd"));

                cmd.Parameters.Append(PG.Get<string>(cmd, "aCorrespSigns", DataTypeEnum.adVarChar, 8000, aCorrespSigns));

                cmd.Parameters.Append(PG.Get<string>(cmd, "aAnnotats", DataTypeEnum.adVarChar, 8000, aAnnotats));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aConsists", DataTypeEnum.adVarChar, 8000, aConsists));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aNotes", DataTypeEnum.adVarChar, 8000, aNotes));

                // aIsnsContact is appended last even though it comes fifth in the method
                // signature, so the order here does not follow the signature.
                cmd.Parameters.Append(PG.Get<string>(cmd, "aIsnsContact", DataTypeEnum.adVarChar, 8000, aIsnsContact));
                
                HeadWrapper.HeadLink.ExecuteProc(cmd);
                
                ThrowExceptionIfError("AddCoverDocAsync");
            });
        }

        /// <summary>
        /// Saves a contact through SAVE_CONTACT_WEB and returns the contact ISN that the procedure
        /// writes back. This method takes no ISN-returning Task.Run overload; it passes the value
        /// out through the captured parameter al_isn_contact.
        /// </summary>
        public static async Task<int> SaveContactWebAsync(string as_oper, int al_isn_contact, string as_due, string as_due_organiz, string as_surname, 
            string as_surname_dp, string as_duty, string as_department, string aPhoneLocal, string aPhone, string aFax, string aEmail, string aNote)
        {
            await Task.Run(() =>
            {
                Command cmd = HeadWrapper.HeadLink.GetProc("SAVE_CONTACT_WEB");

                // as_oper, al_isn_contact, as_due and as_surname_dp are input-output, but only
                // al_isn_contact is read back after execution; the others stay unread.
                cmd.Parameters.Append(PG.Get<string>(cmd, "as_oper", DataTypeEnum.adVarChar, 3, as_oper, ParameterDirectionEnum.adParamInputOutput));
                cmd.Parameters.Append(PG.Get<int>(cmd, "al_isn_contact", DataTypeEnum.adInteger, 4, al_isn_contact, ParameterDirectionEnum.adParamInputOutput));
                cmd.Parameters.Append(PG.Get<string>(cmd, "as_due", DataTypeEnum.adVarChar, 48, as_due, ParameterDirectionEnum.adParamInputOutput));
                cmd.Parameters.Append(PG.Get<string>(cmd, "as_due_organiz", DataTypeEnum.adVarChar, 48, as_due_organiz));
                cmd.Parameters.Append(PG.Get<string>(cmd, "as_surname", DataTypeEnum.adVarChar, 64, as_surname));
                cmd.Parameters.Append(PG.Get<string>(cmd, "as_surname_dp", DataTypeEnum.adVarChar, 64, as_surname_dp, ParameterDirectionEnum.adParamInputOutput));
                cmd.Parameters.Append(PG.Get<string>(cmd, "as_duty", DataTypeEnum.adVarChar, 255, as_duty));
                cmd.Parameters.Append(PG.Get<string>(cmd, "as_department", DataTypeEnum.adVarChar, 255, as_department));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aPhoneLocal", DataTypeEnum.adVarChar, 24, aPhoneLocal));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aPhone", DataTypeEnum.adVarChar, 24, aPhone));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aFax", DataTypeEnum.adVarChar, 24, aFax));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aEmail", DataTypeEnum.adVarChar, 64, aEmail));
                cmd.Parameters.Append(PG.Get<string>(cmd, "aNote", DataTypeEnum.adVarChar, 2000, aNote));

                HeadWrapper.HeadLink.ExecuteProc(cmd);

                ThrowExceptionIfError("SaveContactWebAsync");

                // This assignment changes the captured method parameter, not a local copy, so the
                // value is visible after the await.
                al_isn_contact = Convert.ToInt32(cmd.Parameters["al_isn_contact"].Value);
            });

            // The await above has completed, so this returns the value read from the output
            // parameter. If an exception occurred, this line is never reached.
            return al_isn_contact;
        }
    }
}
