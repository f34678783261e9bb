/*
 * Runs the database procedure "add_send" for one document on a thread-pool thread so the caller
 * can await it. Each argument is appended to the procedure as a named parameter with a fixed ADO
 * type and size. The procedure is then executed through HeadWrapper.HeadLink, and
 * ThrowExceptionIfError is called afterwards to report any failure.
 */
using EdExtensions;
using System;
using System.Threading.Tasks;

namespace DeloProvider
{
    public static partial class AsyncStoredProcs
    {
        public async static Task AddSendAsync(int rcIsn, string cardDue, int? cab, ClassifKind classif, string adrCodes,
                                            string flagsOriginal, string origNums, string copyNums, string dateSent, string sendPerson, string deliveryIsn, 
                                            int? sendingType, string contactsIsns, string notes, string consist)
        {
            // Task.Run keeps the blocking ADO calls off the caller's thread, and any exception
            // thrown inside faults the returned task, so it surfaces at the await.
            await Task.Run( () => 
            {
                // The enum is sent as its member name, so ClassifKind names must fit the
                // 20-character parameter; a value not defined in ClassifKind gives null here.
                var aClassif = Enum.GetName(typeof(ClassifKind), classif);

                dynamic proc = HeadWrapper.HeadLink.GetProc("add_send");
                proc.Parameters.Append(PG.Get(proc, "aIsnDoc", ADODB.DataTypeEnum.adInteger, 4, rcIsn));
                proc.Parameters.Append(PG.Get(proc, "aCardDue", ADODB.DataTypeEnum.adVarChar, 48, cardDue));

                proc.Parameters.Append(PG.Get(proc, "aCab", ADODB.DataTypeEnum.adInteger, 4, cab));
                proc.Parameters.Append(PG.Get(proc, "aClassif", ADODB.DataTypeEnum.adVarChar, 20, aClassif));

                proc.Parameters.Append(PG.Get(proc, "codes", ADODB.DataTypeEnum.adVarChar, 8000, adrCodes));
                proc.Parameters.Append(PG.Get(proc, "aFlagsOriginal", ADODB.DataTypeEnum.adVarChar, 8000, flagsOriginal));

                proc.Parameters.Append(PG.Get(proc, "aOrigNums", ADODB.DataTypeEnum.adVarChar, 8000, origNums));
                proc.Parameters.Append(PG.Get(proc, "aCopyNums", ADODB.DataTypeEnum.adVarChar, 8000, copyNums));

                // The send date goes as caller-formatted text rather than as a date type.
                proc.Parameters.Append(PG.Get(proc, "aDate", ADODB.DataTypeEnum.adVarChar, 8000, dateSent));
                proc.Parameters.Append(PG.Get(proc, "aSend_Person", ADODB.DataTypeEnum.adVarChar, 8000, sendPerson));

                proc.Parameters.Append(PG.Get(proc, "aIsn_Delivery", ADODB.DataTypeEnum.adVarChar, 8000, deliveryIsn));
                proc.Parameters.Append(PG.Get(proc, "aSendingType", ADODB.DataTypeEnum.adInteger, 4, sendingType));

                proc.Parameters.Append(PG.Get(proc, "aIsnsContact", ADODB.DataTypeEnum.adVarChar, 8000, contactsIsns));
                proc.Parameters.Append(PG.Get(proc, "aNotes", ADODB.DataTypeEnum.adVarChar, 8000, notes));

                proc.Parameters.Append(PG.Get(proc, "aConsist", ADODB.DataTypeEnum.adVarChar, 8000, consist));

                HeadWrapper.HeadLink.ExecuteProc(proc);  
                // This check runs after execution and inside the task, so any error it raises
                // reaches the awaiting caller.
                ThrowExceptionIfError(nameof(AddSendAsync));
            } );
        }
    }
}
