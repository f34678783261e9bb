/*
 * Checks a signature file against a data file with the connector handle from AvConnector.HC. The
 * result comes back as an AvCmResultModel instead of an exception. The constructor and Dispose do
 * nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace CryptProvider.Avest
{
    public sealed class AvVerifier : IDisposable
    {
        public AvVerifier()
        {
        }
        public void Dispose()
        {
        }
        /// <summary>
        /// Every exception from the native call, SEHException included, is turned into a model with
        /// IsHaveErrors true, so this method itself does not throw from that call.
        /// </summary>
        public AvCmResultModel Verify(string datFilePath, string sigFilePath, AvCmVerifySignFlag verifyFlags = AvCmVerifySignFlag.DEFAULT)
        {
            AvCmResultModel resultModel;
            try
            {
                var result = Avcm.VerifySignWI(AvConnector.HC, datFilePath, sigFilePath, verifyFlags, out var textPtr);
                resultModel = new AvCmResultModel(result, textPtr);
            }
            catch (SEHException ex)
            {
                resultModel = new AvCmResultModel(ex);
            }
            catch (Exception ex)
            {
                resultModel = new AvCmResultModel(ex);
            }
            return resultModel;
        }
    }
}
