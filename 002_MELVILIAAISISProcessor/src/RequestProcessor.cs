/*
 * Stores each outgoing package as a WEB_SENT_PACKAGE row with its serialized body, links optional
 * PSO records and earlier element rows to it, and copies the body to the outgoing folder. Service
 * sends and manually entered packages come in through separate public methods. Both call one
 * internal routine, which opens its own database context on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELVILIA.AIS.Database;
using MELVILIA.AIS.WebService.IntegraService;
using SolteTia.Enums;
using MELVILIA.AIS.Logger;

namespace MELVILIA.AIS.ISProcessor
{
    public static class RequestProcessor    
    {
        public static void ProcessRequest_ByService<T>(
            T packet, 
            Guid? psoRequestId, int? psoId, int? psxId, 
            string sendDenyExceptionMsg, List<int> sentElmIds)
            where T : abstractPackageRequest
        {
            // Both strings come from AisSenderBaseCreator: idpackage is a GUID string and
            // dateoftransmission was written by ToPacketTs, so both are parsed back here. The new
            // row's id is discarded.
            Guid pRequestId = Guid.Parse(packet.idpackage);
            DateTime trTs = DateTime.Parse(packet.dateoftransmission);
            ProcessRequest_Internal(pRequestId, trTs, packet.type, psoRequestId, psoId, psxId, packet, null, sendDenyExceptionMsg, sentElmIds, out _);
        }

        public static void ProcessRequest_ByManual(
            Guid requestId,
            DateTime transmissionTs, Guid? psoRequestId, 
            int? psoId, int? psxId, string requestBody, 
            string sendDenyExceptionMsg, List<int> sentElmIds,
            out int? sentPackageId)
        {
            // Manual packages have no typed instance, so the raw text is stored as the body and
            // the type is PackageManual. The new row's id is returned through sentPackageId.
            ProcessRequest_Internal(requestId, 
                transmissionTs, PackageType.PackageManual, psoRequestId,
                psoId, psxId, null, requestBody, 
                sendDenyExceptionMsg, sentElmIds, out sentPackageId);
        }

        private static void ProcessRequest_Internal(
            Guid requestId,
            DateTime transmissionTs, PackageType packageType,
            Guid? psoRequestId, int? psoId, int? psxId, 
            abstractPackageRequest requestInstance, string requestMessage,
            string sendDenyExceptionMsg, List<int> sentElmIds, out int? sentPackageId)
        {
            sentPackageId = null;
            using (MELVILIAContext context = new MELVILIAContext(0))
            {
                // psxId and psoId can be in creator of packageRequest
                WEB_SENT_PACKAGE sentPackage = new WEB_SENT_PACKAGE();
                // Параметры, связанные с подготовкой внешнего пакета
                context.WEB_SENT_PACKAGES.Add(sentPackage);
                sentPackage.PacketId = requestId;
                sentPackage.DateOfTransmission = transmissionTs;
                sentPackage.PackType = packageType;
                sentPackage.PacketIdPSO = psoRequestId;
                // FirstOrDefault leaves Pso or Psx null when no row has the given id.
                if (psoId.HasValue)
                    sentPackage.Pso = context.PSO_LIST_ITEMS.FirstOrDefault(x => x.Id == psoId);
                if (psxId.HasValue)
                    sentPackage.Psx = context.PSO_XML_ITEMS.FirstOrDefault(x => x.Id == psxId);
                // Контент пакета
                if (!string.IsNullOrEmpty(sendDenyExceptionMsg))
                {
                    // Only a failed send sets SentResult here; otherwise it keeps whatever value a
                    // new entity starts with.
                    sentPackage.RequestDenyReason = sendDenyExceptionMsg;
                    sentPackage.SentResult = SentPackageResultKind._2Failure;
                    SenderLogger.Write($"Отправка пакета {requestId} - {sendDenyExceptionMsg}...", nameof(ProcessRequest_Internal));
                }
                WEB_PACKAGE_CONTENT requestContent = new WEB_PACKAGE_CONTENT();
                if (requestInstance != null)
                    PackageContentProcessor.FillContentByPackage(ref requestContent, requestInstance);
                // If both a package and a string are supplied, the string is applied second, so
                // its bytes replace the package's.
                if (requestMessage != null)
                    PackageContentProcessor.FillContentByString(ref requestContent, requestMessage);
                sentPackage.PackageBody = requestContent;
                // The subtype in the file name is "eo" for manual packages, the request class name
                // for typed ones (for example "saveInventoryRequest"), or "none" when there is no
                // instance.
                string requestTypeName = packageType == PackageType.PackageManual ? "eo" : requestInstance?.GetType().Name ?? "none";
                PackageContentProcessor.SaveContentToFolder_OUT(
                    requestId.ToString().ToUpper(), packageType.ToString(), requestTypeName, sentPackage.PackageBody.Data);
                // This first save gives sentPackage its database Id, which is needed before the
                // elements point at it and before sentPackageId is read.
                context.SaveChanges();
                // After saving sentPackage, execute received protocol item binding
                if (sentElmIds != null)
                {
                    foreach (int sentElmId in sentElmIds)
                    {
                        // First throws when an id has no element row. By then the sent package
                        // itself is already saved, but none of the element links are.
                        WEB_SENT_PACKAGE_ELEMENT sentPackageElement = context.WEB_SENT_PACKAGES_ELEMENTS.First(x => x.Id == sentElmId);
                        sentPackageElement.SentPackage = sentPackage;
                    }
                    context.SaveChanges();
                }
                sentPackageId = sentPackage.Id;
            }
        }
    }
}
