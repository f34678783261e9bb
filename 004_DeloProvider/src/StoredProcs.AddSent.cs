/*
 * Records the sending of a document through the database procedure add_send. The method formats
 * its date and classifier, appends fifteen ADODB parameters in a fixed order, and runs the
 * procedure through HeadWrapper.HeadLink. It then hands control to _ProcessErrorEx.
 */
using System;

namespace DeloProvider
{
    /// <summary>
    /// Работа с процедурами 
    /// </summary>
    public static partial class StoredProcs
    {
        public static void add_sent(int rcIsn, string cardDue, int? cab, ClassifKind classif, string adrCodes, string flagsOriginal, string origNums, string copyNums, DateTime? aDate, string sendPerson, string deliveryIsn, int? sendingType, string contactsIsns, string notes, string consist)
        {
            // The date is sent as text in the yyyyMMdd HH:mm:ss pattern, which is why aDate is a
            // varchar parameter and not a date type.
            var sendDate = PG.FormatValue(aDate, dateTimeMask: "yyyyMMdd HH:mm:ss");


	        // The enum member's name is passed, not its number. Enum.GetName returns null for a
	        // value that ClassifKind does not define.
	        var className = Enum.GetName(typeof(ClassifKind), classif);

            dynamic proc = HeadWrapper.HeadLink.GetProc("add_send");

            // The parameters go in this exact order. Inserting or moving one changes what each
            // position carries.
            proc.Parameters.Append(PG.Get(proc, "aIsnDoc", ADODB.DataTypeEnum.adInteger, 4, rcIsn));
            proc.Parameters.Append(PG.Get(proc, "aCardDue", ADODB.DataTypeEnum.adVarChar, 48, cardDue));
            proc.Parameters.Append(PG.Get(proc, "aCab", ADODB.DataTypeEnum.adInteger, 4, cab));
            proc.Parameters.Append(PG.Get(proc, "aClassif", ADODB.DataTypeEnum.adVarChar, 20, className));
            proc.Parameters.Append(PG.Get(proc, "codes", ADODB.DataTypeEnum.adVarChar, 8000, adrCodes));
            proc.Parameters.Append(PG.Get(proc, "aFlagsOriginal", ADODB.DataTypeEnum.adVarChar, 8000, flagsOriginal));
            proc.Parameters.Append(PG.Get(proc, "aOrigNums", ADODB.DataTypeEnum.adVarChar, 8000, origNums));
            proc.Parameters.Append(PG.Get(proc, "aCopyNums", ADODB.DataTypeEnum.adVarChar, 8000, copyNums));
            proc.Parameters.Append(PG.Get(proc, "aDate", ADODB.DataTypeEnum.adVarChar, 8000, sendDate));
            proc.Parameters.Append(PG.Get(proc, "aSend_Person", ADODB.DataTypeEnum.adVarChar, 8000, sendPerson));
            proc.Parameters.Append(PG.Get(proc, "aIsn_Delivery", ADODB.DataTypeEnum.adVarChar, 8000, deliveryIsn));
            proc.Parameters.Append(PG.Get(proc, "aSendingType", ADODB.DataTypeEnum.adInteger, 4, sendingType));
            proc.Parameters.Append(PG.Get(proc, "aIsnsContact", ADODB.DataTypeEnum.adVarChar, 8000, contactsIsns));
            proc.Parameters.Append(PG.Get(proc, "aNotes", ADODB.DataTypeEnum.adVarChar, 8000, notes));
            proc.Parameters.Append(PG.Get(proc, "aConsist", ADODB.DataTypeEnum.adVarChar, 8000, consist));

            HeadWrapper.HeadLink.ExecuteProc(proc);

            // Errors are checked only after the procedure has run. The check is labelled with this
            // method's name.
            _ProcessErrorEx("add_sent");

        }
    }
}
