/*
 * Static wrappers around the Avcm native calls for readiness checks, silent login and logout,
 * signing and verification. Each call turns its native result code and text pointer, or any caught
 * exception, into an AvCmResultModel instead of throwing. LoginSilent records the user handle in
 * _userPtr, and Logout, VerifySignWI and VerifySignSilent pass that handle back to the native
 * side.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using CryptProvider.Extensions;

namespace CryptProvider.Avest
{
    public static class AvcmWrapper
    {
        /// <summary>
        /// Set after a successful silent login or by AvConnector.HC and never cleared here, so Logout
        /// and the WI checks reuse the last good handle.
        /// </summary>
        internal static IntPtr _userPtr = IntPtr.Zero;
        public static bool IsAvestReady(out AvCmResultModel acResultModel)
        {
            try
            {
                var result = Avcm.CheckAvest(out var textPtr);
                acResultModel = new AvCmResultModel(result, textPtr);
            }
            catch (Exception ex)
            {
                acResultModel = new AvCmResultModel(ex);
            }
            // An exception leaves Code null, so this returns false both for native failures and
            // for thrown exceptions.
            return acResultModel.Code == AvCmResult.AVCMR_SUCCESS;
        }

        internal static void SessionClose()
        {
            Avcm.SessionClose();
        }

        /// <summary>
        /// The handle is stored only when the login succeeds. After a failed login, _userPtr still
        /// holds whatever it held before.
        /// </summary>
        internal static AvCmResultModel LoginSilent()
        {
            AvCmResultModel resultModel;
            try
            {
                var userPtr = IntPtr.Zero;
                var result = Avcm.LoginSilent(ref userPtr, out var textPtr);
                if (result == AvCmResult.AVCMR_SUCCESS)
                {
                    _userPtr = userPtr;
                }
                resultModel = new AvCmResultModel(result, textPtr);
            }
            catch (Exception ex)
            {
                resultModel = new AvCmResultModel(ex);
            }
            return resultModel;
        }

        /// <summary>
        /// Passes the current _userPtr, which is IntPtr.Zero if no silent login has succeeded.
        /// </summary>
        internal static AvCmResultModel Logout()
        {
            AvCmResultModel resultModel;
            try
            {
                var result = Avcm.Logout(_userPtr, out var textPtr);
                resultModel = new AvCmResultModel(result, textPtr);
            }
            catch (Exception ex)
            {
                resultModel = new AvCmResultModel(ex);
            }
            return resultModel;
        }

        /// <summary>
        /// A null or empty serial passes a null key id. Otherwise the key id is looked up from the
        /// serial, and a lookup exception also ends up in the model.
        /// </summary>
        public static AvCmResultModel CreateSign(string datFilePath, string sigFilePath, string certSerialNumber = null)
        {
            AvCmResultModel resultModel;
            try
            {
                var keyId = string.IsNullOrEmpty(certSerialNumber) ? null : AvSomeFuncs.FindSubjectKeyIdBySerial(certSerialNumber);
                var result = Avcm.CreateSign(datFilePath, sigFilePath, keyId, out var textPtr);
                resultModel = new AvCmResultModel(result, textPtr);
            }
            catch (Exception ex)
            {
                resultModel = new AvCmResultModel(ex);
            }
            return resultModel;
        }

        /// <summary>
        /// The key id lookup matches CreateSign. The raw serial and the attribute certificate
        /// serial are passed on to the native call as well.
        /// </summary>
        public static AvCmResultModel CreateSignWithAC(string datFilePath, string sigFilePath, string acSerial, string certSerialNumber)
        {
            AvCmResultModel resultModel;
            try
            {
                var keyId = string.IsNullOrEmpty(certSerialNumber) ? null : AvSomeFuncs.FindSubjectKeyIdBySerial(certSerialNumber);
                var result = Avcm.CreateSignWithAC(datFilePath, sigFilePath, keyId, out var textPtr, acSerial, certSerialNumber);
                resultModel = new AvCmResultModel(result, textPtr);
            }
            catch (Exception ex)
            {
                resultModel = new AvCmResultModel(ex);
            }
            return resultModel;
        }

        /// <summary>
        /// Unlike the WI variants, no user handle is passed.
        /// </summary>
        internal static AvCmResultModel VerifySign(string datFilePath, string sigFilePath, AvCmVerifySignFlag verifyFlags = AvCmVerifySignFlag.DEFAULT)
        {
            AvCmResultModel resultModel;
            try
            {
                var result = Avcm.VerifySign(datFilePath, sigFilePath, verifyFlags, out var textPtr);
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

        /// <summary>
        /// Verifies with _userPtr, whereas AvVerifier uses AvConnector.HC.
        /// </summary>
        [Obsolete("Use AvVerifier")]
        public static AvCmResultModel VerifySignWI(string datFilePath, string sigFilePath, AvCmVerifySignFlag verifyFlags = AvCmVerifySignFlag.DEFAULT)
        {
            AvCmResultModel resultModel;
            try
            {
                var result = Avcm.VerifySignWI(_userPtr, datFilePath, sigFilePath, verifyFlags, out var textPtr);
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

        /// <summary>
        /// Runs the same body as VerifySign on a thread-pool thread. The null initial value is
        /// always replaced, by either the result or the exception model.
        /// </summary>
        [Obsolete("Use AvVerifier")]
        public static async Task<AvCmResultModel> VerifySignAsync(string datFilePath, string sigFilePath, AvCmVerifySignFlag verifyFlags = AvCmVerifySignFlag.DEFAULT)
        {
            return await Task.Run(() =>
            {
                AvCmResultModel resultModel = null;
                try
                {
                    var result = Avcm.VerifySign(datFilePath, sigFilePath, verifyFlags, out var textPtr);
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
            });
        }

        /// <summary>
        /// The body is the same as VerifySignWI, using the same _userPtr handle.
        /// </summary>
        [Obsolete("Use AvVerifier")]
        public static AvCmResultModel VerifySignSilent(string datFilePath, string sigFilePath, AvCmVerifySignFlag verifyFlags = AvCmVerifySignFlag.DEFAULT)
        {
            AvCmResultModel resultModel;
            try
            {
                var result = Avcm.VerifySignWI(_userPtr, datFilePath, sigFilePath, verifyFlags, out var textPtr);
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
