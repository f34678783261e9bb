/*
 * Records web-service replies in the database. Each reply becomes a WEB_RECEIVED_PACKAGE with one
 * element per information item, is linked to the already sent package with the same id, and sets
 * that package's result to OK or ERROR. Typed reply objects go through ProcessResponseStandart.
 * Raw multipart replies to electronic-object messages go through ProcessEoResponse, which cuts out
 * the SOAP part and reads its Information elements with XmlReader. Both paths build a
 * WEB_PACKAGE_CONTENT, write it to the incoming folder through PackageContentProcessor, and
 * persist everything with a single SaveChanges call at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using MELVILIA.AIS.Database;
using MELVILIA.AIS.WebService;
using SolteTia.Enums;
using MELVILIA.AIS.WebService.IntegraService;

namespace MELVILIA.AIS.ISProcessor
{
    public static class ResponseProcessor
    {

        #region 1.2.3.3. Формат пакета ответа
        /// <summary>
        /// Обработка пакета-ответа на пакет, отправленный веб-сервису 
        /// </summary>
        public static void ProcessResponseStandart<T>(T responsePackage, string requestIdStr) where T: abstractPackageResponse
        {
            // A null reply returns here, so nothing is recorded. A malformed id string makes
            // Guid.Parse throw before any database context is opened.
            if (responsePackage == null) return;

            Guid requestId = Guid.Parse(requestIdStr);
            ProcessResponseStandartInternal(responsePackage, requestId);
        }

        private static void ProcessResponseStandartInternal(abstractPackageResponse responsePackage, Guid requestId)
        {
            using (MELVILIAContext context = new MELVILIAContext(0))
            {
                WEB_RECEIVED_PACKAGE recPack = new WEB_RECEIVED_PACKAGE();

                // The entity is added before its fields are set; the context tracks it, so the
                // values assigned below are still saved.
                context.WEB_RECEIVED_PACKAGES.Add(recPack);

                recPack.PacketId = Guid.Parse(responsePackage.idpackage);
                recPack.DateOfTransmission = DateTime.Parse(responsePackage.dateoftransmission);
                // Enum.Parse is case-sensitive, so the reply's type string must match a
                // PackageType name exactly or an exception is thrown.
                recPack.PackType = (PackageType) Enum.Parse(typeof(PackageType), responsePackage.type);


                // A null item list is treated as empty. No elements are then added, Any below
                // yields false, and the sent package is marked OK.
                foreach (informationItem item in responsePackage.ListInformation ?? new informationItem[0])
                {
                    WEB_RECEIVED_PACKAGE_ELEMENT pe = new WEB_RECEIVED_PACKAGE_ELEMENT();

                    pe.ErrorCode = item.errorcode;
                    pe.ErrorText = item.errortext ?? string.Empty;

                    // The inventory index pair is copied only when both indices are non-empty.
                    if (!string.IsNullOrEmpty(item.extIndex) && !string.IsNullOrEmpty(item.invIndex))
                    {
                        pe.ExtIndexInv = item.extIndex;
                        pe.InvIndexInv = item.invIndex;
                    }
                    // For inventory-status replies, the inventory values overwrite InvIndexInv for
                    // every item. A null Inventory leaves all three fields null.
                    if (responsePackage is getInventoryStatusResponse)
                    {                
                        getInventoryStatusResponse resp = (getInventoryStatusResponse)responsePackage;
                        pe.InvIndexInv = resp.Inventory?.InventoryId.ToString();
                        pe.StatusInv = resp.Inventory?.Status;
                        pe.CommentInv = resp.Inventory?.Comment;
                    }
                 

                    if (!string.IsNullOrEmpty(item.extIndex) && !string.IsNullOrEmpty(item.akIndex))
                    {
                        pe.ExtIndexDelo = item.extIndex;
                        pe.AkIndexDelo = item.akIndex;
                    }

                    // Unlike the check above, this copies akIndex even when extIndex is empty or
                    // akIndex itself is null.
                    if (responsePackage is innerInventoryResponse)
                    {                        
                        pe.AkIndexDelo = item.akIndex;
                    }

                    // Document indices stay null on this path; only FillPackageElement sets them.
                    pe.ExtIndexDoc = null;
                    pe.EoIndexDoc = null;

                    recPack.InfoItems.Add(pe);
                }

                // Any code other than "000", including a null code, counts as an error. For
                // example, codes "000" and "105" give IsError true.
                recPack.IsError = recPack.InfoItems.Any(x => x.ErrorCode != "000");

                // A sent package with the request id is expected to exist already, because its
                // fields are set without a null check.
                WEB_SENT_PACKAGE sentPack = context.WEB_SENT_PACKAGES.FirstOrDefault(x => x.PacketId == requestId);
                sentPack.SentResult = recPack.IsError ? SentPackageResultKind.ERROR : SentPackageResultKind.OK;
                sentPack.ReceivedPackage = recPack;
                if (recPack.IsError)
                {
                    // Successful items are included too. Items ("000","") and ("105","Not found")
                    // give "000: ; 105: Not found".
                    var errorDescription = recPack.InfoItems?.Select(x => x.ErrorCode + ": " + x.ErrorText).ToList();
                    if(errorDescription != null && errorDescription.Count > 0) sentPack.RequestDenyReason = string.Join("; ", errorDescription) ?? string.Empty;                                           
                }
       

                WEB_PACKAGE_CONTENT packContent = new WEB_PACKAGE_CONTENT();

                PackageContentProcessor.FillContentByPackage(ref packContent, responsePackage);

                recPack.PackageBody = packContent;

                // The upper-cased package id, the type string and the reply class name are passed
                // to name the saved file.
                PackageContentProcessor.SaveContentToFolder_IN(
                    responsePackage.idpackage.ToUpper(),
                    responsePackage.type,
                    responsePackage.GetType().Name,
                    recPack.PackageBody.Data);

                context.SaveChanges();
            }
        }
        #endregion
        #region 1.2.3.3.3. Формат ответа на сообщение, содержащее электронные документы
        /// <summary>
        /// Returns true when no Information element carries an error code other than "000".
        /// recPackId holds -1 until SaveChanges assigns the new row's Id.
        /// </summary>
        public static bool ProcessEoResponse(string responseMessage, Guid requestId, DateTime transmissionTs, out int recPackId)
        {
            recPackId = -1;
            bool retVal = true;
            using (MELVILIAContext context = new MELVILIAContext(0))
            {
                WEB_RECEIVED_PACKAGE recPack = new WEB_RECEIVED_PACKAGE();

                context.WEB_RECEIVED_PACKAGES.Add(recPack);

                recPack.PacketId = requestId;
                recPack.DateOfTransmission = transmissionTs;
                recPack.PackType = PackageType.ELECTRONIC_OBJECT;

                // Keeps the text from the first "<soap" up to the last "--uuid" boundary. The
                // message must contain both markers, or Substring throws.
                string resp =responseMessage.Substring(responseMessage.IndexOf("<soap"));
                resp = resp.Substring(0, resp.LastIndexOf("--uuid"))?.Trim();

                using (var reader = XmlReader.Create(new StringReader(resp)))
                {
                    // Each Information element at any depth below the root produces one package
                    // element.
                    reader.MoveToContent();
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "Information")
                            {
                                WEB_RECEIVED_PACKAGE_ELEMENT pe = new WEB_RECEIVED_PACKAGE_ELEMENT();
                                FillPackageElement(reader, ref pe);
                                recPack.InfoItems.Add(pe);
                            }
                        }
                    }
                }

                recPack.IsError = recPack.InfoItems.Any(x => x.ErrorCode != "000");

                WEB_SENT_PACKAGE sentPack = context.WEB_SENT_PACKAGES.FirstOrDefault(x => x.PacketId == requestId);
                sentPack.SentResult = recPack.IsError ? SentPackageResultKind.ERROR : SentPackageResultKind.OK;
                sentPack.ReceivedPackage = recPack;
                if (recPack.IsError)
                {
                    var errorDescription = recPack.InfoItems?.Select(x => x.ErrorCode + ": " + x.ErrorText).ToList();
                    if (errorDescription != null && errorDescription.Count > 0) sentPack.RequestDenyReason = string.Join("; ", errorDescription) ?? string.Empty;
                }


                WEB_PACKAGE_CONTENT packContent = new WEB_PACKAGE_CONTENT();

                // The whole raw message is stored and saved, not just the trimmed SOAP part.
                PackageContentProcessor.FillContentByString(ref packContent, responseMessage);

                recPack.PackageBody = packContent;

                PackageContentProcessor.SaveContentToFolder_IN(
                    recPack.PacketId.ToString().ToUpper(),
                    "ELECTRONIC_OBJECT",
                    "SavePackageEOResponse",
                    recPack.PackageBody.Data);

                context.SaveChanges();

                retVal = !recPack.IsError;

                // Id is read only after SaveChanges, because that is when the database assigns it.
                recPackId = recPack.Id;
            }
            return retVal;
        }

        /// <summary>
        /// Reads only the attributes of the current element. Names are matched case-sensitively and
        /// unknown ones are ignored. If errorcode is absent, ErrorCode stays null and the item
        /// counts as an error.
        /// </summary>
        private static void FillPackageElement(XmlReader xr, ref WEB_RECEIVED_PACKAGE_ELEMENT pe)
        {
            while (xr.MoveToNextAttribute())
            {
                if (xr.Name == "errorcode") pe.ErrorCode = xr.Value;
                if (xr.Name == "errortext") pe.ErrorText = xr.Value ?? string.Empty;                               
                if (xr.Name == "extIndex") pe.ExtIndexDoc = xr.Value;
                if (xr.Name == "akIndex") pe.AkIndexDelo = xr.Value;
                if (xr.Name == "eoIndex") pe.EoIndexDoc = xr.Value;
            }
        }
        #endregion
    }
}
