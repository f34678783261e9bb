using System;

namespace CryptProvider.Avest
{
    internal static class AvResultProcessor
    {
        /// <summary>
        /// Any code but success throws with the code's name as its message, as GetCertValueAsStr does.
        /// </summary>
        internal static void ThrowExceptionIfNotSuccess(AvCmResult result)
        {
            if (result != AvCmResult.AVCMR_SUCCESS)
            {
                throw new Exception(result.ToString());
            }
        }
    }
}
