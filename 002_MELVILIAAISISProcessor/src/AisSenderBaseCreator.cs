/*
 * Static helpers that create request packages with a fresh id, a timestamp, a package type and an
 * entry text, and build the sender-system block attached to the bodies built here and in
 * AisSender.
 */
using System;
using MELVILIA.AIS.WebService.IntegraService;

namespace MELVILIA.AIS.ISProcessor
{
    public abstract class AisSenderBaseCreator
    {
        /// <summary>
        /// Uses the 24-hour clock with no fractional seconds or zone, so a time of 9:05:07 pm is
        /// written as 21:05:07 after the date part.
        /// </summary>
        private const string TsFormat = "yyyy-MM-dd HH:mm:ss";

        internal static string ToPacketTs(DateTime value)
        {
            return value.ToString(TsFormat);
        }

        protected static packageRegSystemRequest Create_packageRegSystemRequest(
            string sysId, string orgName, string unp, string unpf)
        {
            packageRegSystemRequest requestPackage = CreateBaseRequest<packageRegSystemRequest>(PackageType.RegistrationPackels, "Пакет регистрации");
            requestPackage.PackageBody = new registrationOrganizationRequestBody
            {
                OrgInfo = new orgInfo
                {
                    nameOrg = orgName,
                    unp = unp,
                    unpf = unpf,
                },
                System = GetSenderSystemBlock(sysId)
            };
            return requestPackage;
        }

        protected static T CreateBaseRequest<T>(
            PackageType pType, string pEntry)
            where T : abstractPackageRequest, new()
        {
            // idpackage is a new GUID in its hyphenated 36-character form, uppercased.
            // RequestProcessor and Send_AcceptanceInventory depend on it parsing back with
            // Guid.Parse. The dateoftransmission set here is replaced by SendRequest at send time.
            return new T
            {
                idpackage = Guid.NewGuid().ToString().ToUpper(),
                dateoftransmission = ToPacketTs(DateTime.Now),
                type = pType,
                entry = pEntry,
            };
        }

        protected static wsSystem GetSenderSystemBlock(string systemId)
        {
            // Only sysid varies; the name, version and url are the same fixed literals in every
            // package.
            return new wsSystem
            {
                sysid = systemId,
                sysname = "Интеграционное ПО \"Электронное ДЕЛО – АИС Ведомственный архив\"",
                sysversion = "1.0",
                url = "url"
            };
        }


        protected static getInventoryStatusRequest Create_getInventoryStatusRequest(
            string externalSysId, long inventoryId)
        {
            getInventoryStatusRequest requestPackage = CreateBaseRequest<getInventoryStatusRequest>(PackageType.GetInventoryStatus, "Получение статуса описи");
            requestPackage.PackageBody = new getInventoryStatusRequestBody
            {
                System = GetSenderSystemBlock(externalSysId),
                Inventory = new getInventoryStatus {Id = inventoryId},
            };
            return requestPackage;
        }
    }
}
