/*
 * Turns request and response packages into UTF-8 XML bytes for WEB_PACKAGE_CONTENT rows, and
 * writes packet bytes as .xml files into the configured outgoing or incoming folder.
 */
using System;
using System.IO;
using System.Text;
using MELVILIA.AIS.Constants;
using MELVILIA.AIS.Database;
using MELVILIA.AIS.Logger;
using MELVILIA.AIS.WebService.IntegraService;
using SolteTia.XPackets;
using EdExtensions;

namespace MELVILIA.AIS.ISProcessor
{
    public static class PackageContentProcessor
    {     
        /// <summary>
        /// The two overloads only limit the accepted types to request packages or response
        /// packages; both serialize the package the same way.
        /// </summary>
        internal static void FillContentByPackage(ref WEB_PACKAGE_CONTENT wpc, abstractPackageResponse responsePackage)
        {
            FillContentByPackageInternal(ref wpc, responsePackage);
        }

        internal static void FillContentByPackage(ref WEB_PACKAGE_CONTENT wpc, abstractPackageRequest requestPackage)
        {
            FillContentByPackageInternal(ref wpc, requestPackage);
        }

        private static void FillContentByPackageInternal(
            ref WEB_PACKAGE_CONTENT wpc, object abstractPackage)
        {
            var xmlText = XmlToStrConverter.ConvertXmlToString(abstractPackage);
            // Encoding.UTF8.GetBytes adds no byte-order mark, so Data holds only the XML text.
            wpc.Data = Encoding.UTF8.GetBytes(xmlText);
        }

        internal static void FillContentByString(
            ref WEB_PACKAGE_CONTENT wpc, string xmlText)
        {
            wpc.Data = Encoding.UTF8.GetBytes(xmlText);
        }

        public static void SaveContentToFolder_OUT(
            string packetId, string packetType, string packetSubType, byte[] packetContent)
        {
            try
            {
                // The file name follows the pattern id___type___subtype.xml. For example, type
                // "SaveInventory" and subtype "saveInventoryRequest" give
                // "<id>___SaveInventory___saveInventoryRequest.xml". An existing file with that
                // name is overwritten, and any I/O error is only logged, so the caller continues.
                File.WriteAllBytes(Path.Combine(GeneralConstants.Folder_OUT, $"{packetId}___{packetType}___{packetSubType}.xml"), packetContent)
                    ;
            }
            catch (Exception exc)
            {
                TraceLogger.Write("SaveContentToFolder_OUT: " + exc.GetRootMessage());
            }
        }

        public static void SaveContentToFolder_IN(
            string packetId, string packetType, string packetSubType, byte[] packetContent)
        {
            try
            {
                // Uses the same naming and error handling as the outgoing variant, but writes to
                // the incoming folder.
                File.WriteAllBytes(Path.Combine(GeneralConstants.Folder_IN, $"{packetId}___{packetType}___{packetSubType}.xml"), packetContent);
            }
            catch (Exception exc)
            {
                TraceLogger.Write("SaveContentToFolder_IN: " + exc.GetRootMessage());
            }
        }
    }
}
