/*
 * Records a sending for one document by calling the "add_send" stored procedure over the shared
 * head connection. The method checks the head, fetches the procedure, appends fifteen parameters
 * in a fixed order, executes it, and then hands off to the shared error step, tagged with the
 * procedure name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ADODB;
using Newtonsoft.Json;

namespace DeloProvider
{
  public static partial class StoredProcs
{
  public static void ADD_SEND(int rcIsn, string cardDue, int? cab, ClassifKind classif, string adrCodes, string flagsOriginal, string origNums, string copyNums, string dateSent, string sendPerson, string deliveryIsn, int? sendingType, string contactsIsns, string notes, string consist)
  {
    CheckHead();
    // The classifier goes to the procedure as its enum member name, not its number; Enum.GetName
    // returns null for an undefined value.
    string classifKindName = Enum.GetName(typeof(ClassifKind), classif);
    dynamic p = HeadWrapper.HeadLink.GetProc("add_send");
    p.Parameters.Append(PG.Get(p, "aIsnDoc", DataTypeEnum.adInteger, 4, rcIsn));
    p.Parameters.Append(PG.Get(p, "aCardDue", DataTypeEnum.adVarChar, 48, cardDue));
    p.Parameters.Append(PG.Get(p, "aCab", DataTypeEnum.adInteger, 4, cab));
    p.Parameters.Append(PG.Get(p, "aClassif", DataTypeEnum.adVarChar, 20, classifKindName));
    // Text lists and free-text fields share an 8000-character varchar size.
    p.Parameters.Append(PG.Get(p, "codes", DataTypeEnum.adVarChar, 8000, adrCodes));
    p.Parameters.Append(PG.Get(p, "aFlagsOriginal", DataTypeEnum.adVarChar, 8000, flagsOriginal));
    p.Parameters.Append(PG.Get(p, "aOrigNums", DataTypeEnum.adVarChar, 8000, origNums));
    p.Parameters.Append(PG.Get(p, "aCopyNums", DataTypeEnum.adVarChar, 8000, copyNums));
    p.Parameters.Append(PG.Get(p, "aDate", DataTypeEnum.adVarChar, 8000, dateSent));
    p.Parameters.Append(PG.Get(p, "aSend_Person", DataTypeEnum.adVarChar, 8000, sendPerson));
    p.Parameters.Append(PG.Get(p, "aIsn_Delivery", DataTypeEnum.adVarChar, 8000, deliveryIsn));
    p.Parameters.Append(PG.Get(p, "aSendingType", DataTypeEnum.adInteger, 4, sendingType));
    p.Parameters.Append(PG.Get(p, "aIsnsContact", DataTypeEnum.adVarChar, 8000, contactsIsns));
    p.Parameters.Append(PG.Get(p, "aNotes", DataTypeEnum.adVarChar, 8000, notes));
    p.Parameters.Append(PG.Get(p, "aConsist", DataTypeEnum.adVarChar, 8000, consist));
    HeadWrapper.HeadLink.ExecuteProc(p);
    // Runs only after execution returns, tagged "ADD_SEND".
    _ProcessErrorEx("ADD_SEND");
  }
}
}
