/*
 * Builds typed request packages for an integration web service, sends each one through a single
 * WCF client set up in the constructor, and returns the service's typed response. Each Send_
 * method creates its package with a helper from AisSenderBaseCreator, fills in the body, then
 * passes the package and the matching client operation to SendRequest. SendRequest stamps the send
 * time, stores the request in the database and processes the response. A Send_ method returns null
 * when the service call throws, because SendRequest then returns the default response.
 */
using MELVILIA.AIS.Constants;
using MELVILIA.AIS.WebService.IntegraService;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;

namespace MELVILIA.AIS.ISProcessor
{
    public sealed class AisSender : AisSenderBase
    {
        private integrationServiceClient _srvClient;

        /// <summary>
        /// The binding uses MTOM encoding so byte-array fields such as the inventory document and
        /// signature travel as binary parts. Text is UTF-8 without a byte-order mark, and the
        /// GeneralConstants.AisTimeOutSec limit applies to both sending and receiving. The one
        /// client is reused by every Send_ call on this instance.
        /// </summary>
        public AisSender(string endPoint)
        {
            var basicBinding = new BasicHttpBinding
            {
                MessageEncoding = WSMessageEncoding.Mtom,
                TextEncoding = new UTF8Encoding(false),
                SendTimeout = TimeSpan.FromSeconds(GeneralConstants.AisTimeOutSec),
                ReceiveTimeout = TimeSpan.FromSeconds(GeneralConstants.AisTimeOutSec),
            };
            EndpointAddress address = new EndpointAddress(endPoint);
            _srvClient = new integrationServiceClient(basicBinding, address);
        }

        /// <summary>
        /// rqId is the uppercase GUID string assigned when the package is created. No PSO request
        /// id, inventory records or element ids are passed, so the stored request row has none of
        /// those links.
        /// </summary>
        public packageRegSystemResponse Send_RegistrationOrganization(
            string sysId, string orgName, string unp, string unpf, out string rqTs, out string rqId)
        {
            packageRegSystemRequest requestPackage = Create_packageRegSystemRequest(sysId, orgName, unp, unpf);
            // rqTs is read after SendRequest, which sets dateoftransmission to the time sent and
            // stored.
            rqId = requestPackage.idpackage;
            packageRegSystemResponse responsePackage = SendRequest(ref requestPackage, _srvClient.RegistrationOrganization, null, null, null, null);
            rqTs = requestPackage.dateoftransmission;
            return responsePackage;
        }

        public saveInventoryResponse Send_AcceptanceInventory(
           string extSysId, byte[] docInBytes, byte[] sigBase64, DateTime signTs, string signName, string signPos,
           int? psoId, int? psxId, List<int> sentElmIds, out Guid requestId)
        {
            saveInventoryRequest requestPackage = CreateBaseRequest<saveInventoryRequest>(
                PackageType.SaveInventory, "Отправка приёмо-сдаточной описи");
            requestPackage.PackageBody = new saveInventoryRequestBody
            {
                System = GetSenderSystemBlock(extSysId),
            };
            // The package id is a GUID string, so Guid.Parse recovers it as requestId. That same
            // value is passed below as psoRequestId, which makes the stored row's PacketIdPSO
            // equal its own package id.
            requestId = Guid.Parse(requestPackage.idpackage);
            // SignatureTime goes through ToPacketTs, so the signing time is sent in the same text
            // form as the package timestamps.
            requestPackage.PackageBody.Inventory = new inventory
            {
                Document = docInBytes,
                Signature = sigBase64,
                SignatureTime = ToPacketTs(signTs),
                EmployeeSubmittingDocuments = new employeeSubmittingDocuments
                {
                    Name = signName,
                    Position = signPos,
                },
            };

            return SendRequest(
                ref requestPackage, _srvClient.SaveAcceptanceInventory, requestId, psoId, psxId, sentElmIds);
        }

        /// <summary>
        /// Unlike the acceptance inventory, this method takes psoRequestId from the caller instead
        /// of deriving it from its own package id. It sends the caller's innerInventory array
        /// unchanged.
        /// </summary>
        public innerInventoryResponse Send_InnerInventory(
            string externalSysId, innerInventory[] innInvs, Guid psoRequestId, int? psoId, int? psxId, List<int> sentElmIds)
        {
            innerInventoryRequest requestPackage = CreateBaseRequest<innerInventoryRequest>(
                PackageType.InnerInventory, "Отправка внутренней описи");
            requestPackage.PackageBody = new innerInventoryRequestBody
            {
                System = GetSenderSystemBlock(externalSysId),
                InnerInventories = innInvs
            };
            return SendRequest(
                ref requestPackage, _srvClient.SaveInnerInventory, psoRequestId, psoId, psxId, sentElmIds);
        }

        public inventoryTransferCompletedResponse Send_InventoriesTransferCompleted(
           string externalSysId, long[] inventoriesIds, Guid psoRequestId, int? psoId, int? psxId)
        {
            inventoryTransferCompletedRequest requestPackage = CreateBaseRequest<inventoryTransferCompletedRequest>(
                PackageType.InvTransferCompleted, "Установка признака окончания передачи");
            requestPackage.PackageBody = new inventoryTransferCompletedRequestBody
            {
                System = GetSenderSystemBlock(externalSysId),
                CompletedInventory = inventoriesIds,
            };
            // No element ids are passed, so this send links no existing sent-package element rows
            // to the stored request.
            return SendRequest(
                ref requestPackage, _srvClient.InvTransferCompleted, psoRequestId, psoId, psxId, null);
        }

        public getInventoryStatusResponse Send_GetAcceptanceInventoryStatus(
            string externalSysId, long inventoryId, Guid? psoRequestId, int? psoId, int? psxId)
        {
            // psoRequestId may be null here, and the stored row then has no PacketIdPSO.
            getInventoryStatusRequest requestPackage = Create_getInventoryStatusRequest(externalSysId, inventoryId);
            return SendRequest(
                ref requestPackage, _srvClient.GetInventoryStatus, psoRequestId, psoId, psxId, null);
        }
    }
}
