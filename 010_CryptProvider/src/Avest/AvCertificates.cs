/*
 * Reads certificates from the native store through avcm.dll and builds StdCert objects from them.
 * Each kept certificate gets its attribute certificates as AtrCert objects, each with its
 * name/value attributes. The list is built on first access to Current and cached until
 * RefreshCertsList clears it. The GetOnlyPrivateCerts setting is read only while the list is being
 * built. SelectCertificate and SelectAttribCert show dialogs over that cached list, and
 * UseAttribCertsIfExists decides whether attribute certificates are offered at all.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using CryptProvider.Extensions;

namespace CryptProvider.Avest
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    public static class AvCertificates
    {
        /// <summary>
        /// The four extern overloads bind the same native entry point with different marshalling.
        /// The parameter is passed as an int, a string or a ref int. The buffer is either a raw
        /// IntPtr that the caller reads itself or a string that the marshaller fills.
        /// </summary>
        [DllImport("avcm.dll", EntryPoint = "AvCmGetCertAttr_Custom", CallingConvention = CallingConvention.Cdecl)]
        private static extern AvCmResult AvCmGetCertAttr([In] IntPtr certHandle, [In] AvAttrKind attr_id, [In] int attr_param, [In, Out] ref IntPtr buff, [In, Out] ref long buffSize, [In] AvFlags flags);

        [DllImport("avcm.dll", EntryPoint = "AvCmGetCertAttr_Custom", CallingConvention = CallingConvention.Cdecl)]
        private static extern AvCmResult AvCmGetCertAttr([In] IntPtr certHandle, [In] AvAttrKind attr_id, [In] string attr_param, [In, Out] ref IntPtr buff, [In, Out] ref long buffSize, [In] AvFlags flags);

        [DllImport("avcm.dll", EntryPoint = "AvCmGetCertAttr_Custom", CallingConvention = CallingConvention.Cdecl)]
        private static extern AvCmResult AvCmGetCertAttr([In] IntPtr certHandle, [In] AvAttrKind attr_id, [In] ref int attr_param, [In, Out] ref string buff, [In, Out] ref long buffSize, [In] AvFlags flags);

        [DllImport("avcm.dll", EntryPoint = "AvCmGetCertAttr_Custom", CallingConvention = CallingConvention.Cdecl)]
        private static extern AvCmResult AvCmGetCertAttr([In] IntPtr certHandle, [In] AvAttrKind attr_id, [In] string attr_param, [In, Out] ref string buff, [In, Out] ref long buffSize, [In] AvFlags flags);

        /// <summary>
        /// Read only inside GetCertificatesList. Changing it after Current has been built has no
        /// effect until RefreshCertsList is called.
        /// </summary>
        public static bool GetOnlyPrivateCerts { get; set; }
        public static bool UseAttribCertsIfExists { get; set; }

        private static List<StdCert> _current;
        /// <summary>
        /// Lazily built and then cached. Every caller shares the same list instance until
        /// RefreshCertsList sets the field back to null.
        /// </summary>
        public static List<StdCert> Current
        {
            get
            {
                if (_current == null)
                {
                    _current = GetCertificatesList();
                }
                return _current;
            }
        }

        /// <summary>
        /// Only drops the cache. The next read of Current enumerates the native store again.
        /// </summary>
        public static void RefreshCertsList()
        {
            _current = null;
        }

        /// <summary>
        /// Walks the certificate enumeration with START and then NEXT calls. For every kept
        /// certificate it runs a nested enumeration of its attribute certificates. Any native
        /// failure other than NOT_FOUND throws, and the list built so far is discarded.
        /// </summary>
        private static unsafe List<StdCert> GetCertificatesList()
        {
            var currentList = new List<StdCert>();
            var certEnumHandle = IntPtr.Zero;
            IntPtr certHandle;
            if (GetOnlyPrivateCerts)
            {
                // The filter holds one parameter that asks for AVCM_TYPE equal to AVCM_TYPE_MY.
                // The struct stores the address of this local, so the value must stay alive while
                // the open call runs.
                var iParam = (int)Flax.AVCM_TYPE_MY;
                AvCmEnumGetParam[] getKeyCert =
                {
                    new AvCmEnumGetParam { param_id = (int)Flax.AVCM_TYPE, param_spec = 0, param = &iParam }
                };
                // private keys : open
                AvResultProcessor.ThrowExceptionIfNotSuccess(Avcm.AvCmOpenCertEnum(AvConnector.HC, getKeyCert.Length, getKeyCert, ref certEnumHandle, AvCmOpenCertEnumFlags.AVCMF_ALL_CERT));
            }
            else
            {
                // An empty parameter array with count 0 opens the enumeration without any filter.
                AvCmEnumGetParam[] getAllCert = { };
                AvResultProcessor.ThrowExceptionIfNotSuccess(Avcm.AvCmOpenCertEnum(AvConnector.HC, 0, getAllCert, ref certEnumHandle, AvCmOpenCertEnumFlags.AVCMF_ALL_CERT));
            }
            certHandle = IntPtr.Zero;
            // internal iteration through all certificates
            var result = Avcm.AvCmEnumGet(certEnumHandle, ref certHandle, AvCmEnumGetFlags.AVCMF_START);
            // NOT_FOUND on START means the store is empty. The loop below then never runs and an
            // empty list is returned.
            if (result != AvCmResult.AVCMR_SUCCESS && result != AvCmResult.AVCMR_NOT_FOUND)
            {
                AvResultProcessor.ThrowExceptionIfNotSuccess(result);
            }
            while (result == AvCmResult.AVCMR_SUCCESS)
            {
                var blob = GetCertValueAsBlob(certHandle, AvAttrKind.AVCM_BLOB, AvFlags.AVCMF_ALLOC);
                var cert = new X509Certificate2(blob);
                // Certificates with any other signature algorithm OID are skipped. The handle is
                // advanced before continue, because without that the loop would keep re-reading
                // the same certificate.
                if (AvSomeFuncs.SignatureAlgorithmOid(blob) != "1.2.112.0.2.0.34.101.45.12")
                {
                    result = Avcm.AvCmEnumGet(certEnumHandle, ref certHandle, AvCmEnumGetFlags.AVCMF_NEXT);
                    continue;
                }
                // The serial comes from X509Certificate2 as a hex string. SelectCertificate later
                // matches dialog results against this value.
                var stdCert = new StdCert(blob, cert, cert.GetSerialNumberString(), cert.NotBefore, cert.NotAfter);
                var atrEnumHandle = IntPtr.Zero;
                // Select AC
                AvResultProcessor.ThrowExceptionIfNotSuccess(Avcm.AvCmOpenAtrCertEnum(AvConnector.HC, ref atrEnumHandle, certHandle, 0));
                var atrCertHandle = IntPtr.Zero;
                //internal iteration through all atr. certificates
                var resultAtrCert = Avcm.AvCmEnumGet(atrEnumHandle, ref atrCertHandle, AvCmEnumGetFlags.AVCMF_START);
                // As for the outer enumeration, NOT_FOUND just means the certificate has no
                // attribute certificates, and it is still added to the list.
                if (resultAtrCert != AvCmResult.AVCMR_SUCCESS && resultAtrCert != AvCmResult.AVCMR_NOT_FOUND)
                {
                    AvResultProcessor.ThrowExceptionIfNotSuccess(resultAtrCert);
                }
                while (resultAtrCert == AvCmResult.AVCMR_SUCCESS)
                {
                    var dataInBlob = GetCertValueAsBlob(atrCertHandle, AvAttrKind.AVCM_BLOB, AvFlags.AVCMF_ALLOC);
                    var serial = GetCertValueAsStr(atrCertHandle, AvAttrKind.AVCM_SERIAL_AS_STRING, null, AvFlags.AVCMF_ALLOC);
                    var baseSerial = GetCertValueAsStr(atrCertHandle, AvAttrKind.AVCM_BASE_SERIAL_AS_STRING, null, AvFlags.AVCMF_ALLOC);
                    // The dates may be null when the native call returns no buffer for them.
                    var notBefore = GetCertValueAsDt(atrCertHandle, AvAttrKind.AVCM_NOT_BEFORE, null, AvFlags.AVCMF_ALLOC);
                    var notAfter = GetCertValueAsDt(atrCertHandle, AvAttrKind.AVCM_NOT_AFTER, null, AvFlags.AVCMF_ALLOC);
                    var atrCert = new AtrCert(dataInBlob, serial, baseSerial, notBefore, notAfter);

                    // The native call returns the buffer; only its first byte is read as
                    // the count, so at most 255 attributes are read.
                    var cntBuff = IntPtr.Zero;
                    long lenBuff = 0;
                    AvCmGetCertAttr(atrCertHandle, AvAttrKind.AVCM_ATTR_COUNT, 0, ref cntBuff, ref lenBuff, AvFlags.AVCMF_ALLOC | AvFlags.AVCMF_AS_STRING);
                    var count = Marshal.ReadByte(cntBuff);
                    for (var index = 0; index < count; index++)
                    {
                        var oidIndex = index;
                        string oidName = null;
                        // The index is copied because the overload passes it by ref. lenBuff is
                        // reused across calls and is not read afterwards.
                        AvCmGetCertAttr(atrCertHandle, AvAttrKind.AVCM_ATTR_OID_NAME, ref oidIndex, ref oidName, ref lenBuff, AvFlags.AVCMF_ALLOC | AvFlags.AVCMF_AS_STRING);
                        string value = null;
                        AvCmGetCertAttr(atrCertHandle, AvAttrKind.AVCM_ATTR_AS_STRING, ref oidIndex, ref value, ref lenBuff, AvFlags.AVCMF_ALLOC | AvFlags.AVCMF_AS_STRING);
                        // Attributes whose value is null or empty are not stored. A repeated OID
                        // name is merged by AddItem.
                        if (string.IsNullOrEmpty(value))
                        {
                            continue;
                        }
                        atrCert.AddItem(oidName, value);
                    }
                    // The attribute certificate is added even when none of its attributes had a
                    // value.
                    stdCert.AttribCertificates.Add(atrCert);
                    resultAtrCert = Avcm.AvCmEnumGet(atrEnumHandle, ref atrCertHandle, AvCmEnumGetFlags.AVCMF_NEXT);
                }

                currentList.Add(stdCert);
                result = Avcm.AvCmEnumGet(certEnumHandle, ref certHandle, AvCmEnumGetFlags.AVCMF_NEXT);
            }
            return currentList;
        }
        /// <summary>
        /// SUCCESS returns the marshalled string, NOT_FOUND returns an empty string, and any other
        /// code throws with the enum name as the message.
        /// </summary>
        private static string GetCertValueAsStr(IntPtr certHandle, AvAttrKind atrKind, string paramOid, AvFlags flags)
        {
            string buff = null;
            long buffSize = 0;
            var result = AvCmGetCertAttr(certHandle, atrKind, paramOid, ref buff, ref buffSize, flags);
            switch (result)
            {
                case AvCmResult.AVCMR_SUCCESS:
                    return buff;
                case AvCmResult.AVCMR_NOT_FOUND:
                    return string.Empty;
                default:
                    throw new Exception(result.ToString());
            }
        }

        private static DateTime? GetCertValueAsDt(IntPtr certHandle, AvAttrKind atrKind, string paramOid, AvFlags flags)
        {
            DateTime? result = null;
            var buff = IntPtr.Zero;
            long buffSize = 0;
            // The result code is not inspected here. The outcome shows only in whether buff was
            // set: a zero buffer gives null, otherwise the memory is read as a SYSTEMTIME.
            AvCmGetCertAttr(certHandle, atrKind, paramOid, ref buff, ref buffSize, flags);
            if (buff != IntPtr.Zero)
            {
                var dt = buff.ConvertTo<SYSTEMTIME>();
                result = dt.ToDateTime();
            }
            return result;
        }

        /// <summary>
        /// Uses the Avcm binding rather than the local overloads. On success it copies exactly
        /// lenBuff bytes from the returned buffer into a new array.
        /// </summary>
        private static byte[] GetCertValueAsBlob(IntPtr certHandle, AvAttrKind atrKind, AvFlags flags)
        {
            var buff = IntPtr.Zero;
            var lenBuff = 0;
            var result = Avcm.AvCmGetCertAttr(certHandle, atrKind, null, ref buff, ref lenBuff, flags);
            AvResultProcessor.ThrowExceptionIfNotSuccess(result);
            var bytes = new byte[lenBuff];
            Marshal.Copy(buff, bytes, 0, lenBuff);
            return bytes;
        }

        /// <summary>
        /// Выбор сертификата через штатный интерфейс Windows Security.
        /// </summary>
        /// <param name="parentWindowPointer"></param>
        /// <returns></returns>
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public static StdCert SelectCertificate(IntPtr parentWindowPointer)
        {
            // The dialog is offered the X509Certificate2 objects from the cached list, so it shows
            // only certificates that passed the signature algorithm filter.
            var certCollection = new X509Certificate2Collection(Current.Select(x => x.OriginalCertificate).ToArray());
            var dialogResult = X509Certificate2UI.SelectFromCollection(certCollection, "Выбор сертификата", "Выберите сертификат", X509SelectionFlag.SingleSelection, parentWindowPointer);
            if (dialogResult.Count > 0)
            {
                // The chosen certificate is mapped back by serial string. The result is null if
                // nothing matches or the dialog was closed without a choice.
                return Current.FirstOrDefault(x => x.SerialNumber == dialogResult[0].SerialNumber);
            }
            return null;
        }

        /// <summary>
        /// Returns null when cert is null or UseAttribCertsIfExists is off. It throws only when
        /// throwExpOnEmptyList is set and no attribute certificate reports IsActive.
        /// </summary>
        public static AtrCert SelectAttribCert(StdCert cert, bool throwExpOnEmptyList = false)
        {
            if (cert == null)
            {
                return null;
            }
            if (!UseAttribCertsIfExists)
            {
                return null;
            }
            if (cert.AttribCertificates.Any(x => x.IsActive))
            {
                // The dialog receives the full list, inactive entries included. It opens only when
                // at least one entry is active, and cancelling gives null.
                var dialog = new SelectAtrCertDialog(cert.AttribCertificates);
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedCert : null;
            }
            if (throwExpOnEmptyList)
            {
                throw new Exception("Активные атрибутные сертификаты отсутствуют.");
            }
            return null;
        }
    }
}
