/*
 * Shared send path for all typed packages. It performs the service call, turns a thrown exception
 * into a stored failure reason, and records the outgoing package whether or not the call
 * succeeded.
 */
using EdExtensions;
using System.Collections.Generic;
using MELVILIA.AIS.Logger;
using MELVILIA.AIS.WebService.IntegraService;
using SolteTia.CommonUI;
using System;

namespace MELVILIA.AIS.ISProcessor
{
    public abstract class AisSenderBase: AisSenderBaseCreator
    {
        protected TA SendRequest<TQ, TA>(
            ref TQ packageToSend, Func<TQ, TA> sendFunc, Guid? psoRequestId, 
            int? psoId, int? psxId, List<int> sentElmIds, bool allowSend = true)
            where TQ : abstractPackageRequest
            where TA : abstractPackageResponse
        {
            var responsePackage = default(TA);
            SenderLogger.Write($"Отправка пакета {packageToSend.type} - {packageToSend.idpackage}...", nameof(SendRequest));
            try
            {
                // Replaces the creation timestamp with the moment of sending. RequestProcessor
                // parses this string back to a DateTime, and Send_RegistrationOrganization reads
                // it afterwards as rqTs.
                packageToSend.dateoftransmission = ToPacketTs(DateTime.Now);
                string sendDenyExceptionMsg = null;
                if (allowSend)
                {
                    try
                    {
                        responsePackage = sendFunc(packageToSend);
                    }
                    catch (Exception exc)
                    {
                        // The exception is not rethrown. Its message becomes the deny reason saved
                        // with the request, and responsePackage stays default, so
                        // ResponseProcessor receives null.
                        sendDenyExceptionMsg = exc.Message;
                        SenderLogger.Write($"Исключение при отправка пакета '{packageToSend.type}': {exc.Message}; {exc.GetRootMessage()}", nameof(SendRequest));
                    }
                }
                RequestProcessor.ProcessRequest_ByService(packageToSend, psoRequestId, psoId, psxId, sendDenyExceptionMsg, sentElmIds);
                ResponseProcessor.ProcessResponseStandart(responsePackage, packageToSend.idpackage);
            }
            catch (Exception ex)
            {
                // Errors from recording or from response processing are shown in a dialog instead
                // of being thrown, so callers only get the response, which may be null.
                DialogFactory.ShowError(ex.GetRootMessage());
            }
            return responsePackage;
        }
    }
}
