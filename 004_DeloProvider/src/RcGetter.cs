/*
 * Builds an EditableRc_Wr from the first record that ApiQueries returns for a document ISN.
 * EditNote uses that record to change one field and send the whole record back through
 * AsyncStoredProcs.
 */
using System;

namespace DeloProvider
{
    public static class RcGetter
    {
        public static EditableRc_Wr GetEditable_Wr(Int32 rcIsn)
        {
            EditableRc_Wr editable_Wr = new EditableRc_Wr();

            //получаем главную информацию
            EApi.RcIn firstRc = ApiQueries.GetFirstItem(new System.Collections.Generic.Dictionary<string, string>() { { "Rc.ISN", rcIsn.ToString() } });

            // Nested references such as Security and Delivery are reduced to their Isn, or to null
            // when absent. Other fields are copied as returned.
            editable_Wr.aIsn = firstRc.Isn;
            editable_Wr.aFreeNum = firstRc.RegNum;
            editable_Wr.aDocDate = firstRc.DocDate; //Должна быть в виде строки dd.mm.yyyy
            editable_Wr.aSecurlevel = firstRc.Security?.Isn;
            editable_Wr.aConsists = firstRc.Consist;
            editable_Wr.aSpecimen = firstRc.Specimen;
            editable_Wr.aPlanDate = firstRc.PlanDate;
            editable_Wr.aFactDate = firstRc.FactDate;
            editable_Wr.aControlState = firstRc.IsControl;
            editable_Wr.aAnnotat = firstRc.Contents;
            editable_Wr.aNote = firstRc.Note;

            editable_Wr.aIsnDelivery = firstRc.Delivery?.Isn;
            editable_Wr.aIsCollective = firstRc.IsCollective;
            editable_Wr.aIsAnonim = firstRc.IsAnonim;
            editable_Wr.aCito = firstRc.Cito;
            editable_Wr.aOrderNum = firstRc.OrderNum;
            editable_Wr.aEDocument = firstRc.EDocument;
            editable_Wr.aTelNum = firstRc.Telegram;
            editable_Wr.aAccessMode = firstRc.AccessMode;

            // aDueCard, aIsnCab, aDuePersonWho, aDuePersonSign, aDuePersonExe and aNothardcopy are
            // not filled here and stay null.
            return editable_Wr;
        }

        public static void EditNote(Int32 rcIsn, String newNote)
        {
            // The full record is read first so every other field goes back with its current value
            // and only aNote changes.
            EditableRc_Wr outRc = GetEditable_Wr(rcIsn);
            outRc.aNote = newNote;

            AsyncStoredProcs.EditRcAsync(outRc);
        }
    }
}
