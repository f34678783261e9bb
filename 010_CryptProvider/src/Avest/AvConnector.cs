using System;

namespace CryptProvider.Avest
{
    /// <summary>
    /// The Avest session: opened on the first read of HC (AvCmInit, then AvCmLogin) and kept in
    /// AvcmWrapper._userPtr, the handle a silent login also sets.
    /// </summary>
    internal static class AvConnector
    {
        internal static IntPtr HC
        {
            get
            {
                if (AvcmWrapper._userPtr == IntPtr.Zero)
                {
                    var result = Avcm.AvCmInit(AvCmInitFlags.AVCMF_STARTUP);
                    if (result != AvCmResult.AVCMR_ALREADY_INITIALIZED)
                    {
                        AvResultProcessor.ThrowExceptionIfNotSuccess(result);
                    }
                    var hc = IntPtr.Zero;
                    AvResultProcessor.ThrowExceptionIfNotSuccess(Avcm.AvCmLogin(0, new AvCmConnectionParam[0], ref hc, AvCmLoginFlags.AVCMF_SILENT));
                    AvcmWrapper._userPtr = hc;
                }
                return AvcmWrapper._userPtr;
            }
        }
    }
}
