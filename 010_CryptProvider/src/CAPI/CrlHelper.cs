/*
 * Walks the current user's "ca" system store and returns its certificate revocation lists as
 * RevokeList objects. Each CRL context is read into CRL_INFO, and its issuer name and validity
 * times are decoded. Each extension is formatted as text through BlobToStr. A list is returned
 * only when its issuer text contains "=BY" and its authority key identifier text contains one of
 * three listed values. Revoked entries are not read here, so Certs stays empty.
 */
using System;
using CryptProvider.CAPI.Structs;
using CryptProvider.CAPI.Externals;
using System.Collections.Generic;
using System.Text;
using EdExtensions;
using System.Runtime.InteropServices;

namespace CryptProvider.CAPI
{
  public static class CrlHelper
  {
    /// <summary>
    /// Запрос списка отозванных сертификатов
    /// </summary>
    public static RevokeList[] GetList()
    {
      List<RevokeList> data = new List<RevokeList>();

      // Every CRL below is enumerated from this handle, and it is closed only after the loop ends.
      IntPtr hCA = Crypt32_dll.CertOpenStoreStringPara(CapiConstant.CERT_STORE_PROV_SYSTEM, 0, IntPtr.Zero, CapiConstant.CERT_SYSTEM_STORE_CURRENT_USER, "ca");

      IntPtr ptr = IntPtr.Zero;
      IntPtr crlPrev = IntPtr.Zero;

      while (true)
      {
        try
        {
          // Passing the previous context continues the enumeration from it. A zero result means no
          // CRLs are left.
          ptr = Crypt32_dll.CertEnumCRLsInStore(hCA, crlPrev);

          if (ptr == IntPtr.Zero)
            break;
          // crlPrev is advanced before any parsing. If a later step throws, the next pass still
          // moves on to the following CRL instead of repeating this one.
          crlPrev = ptr;

          var cntx = Marshal.PtrToStructure<CRL_CONTEXT>(ptr);
          var info = Marshal.PtrToStructure<CRL_INFO>(cntx.pCrlInfo);

          DateTime avFrom = DateTime.FromFileTime(info.ThisUpdate);
          DateTime nextUpdate = DateTime.FromFileTime(info.NextUpdate);

          int size = 0;
          // The first call, with a null buffer, returns the needed length. The second call fills a
          // StringBuilder of that size.
          size = Crypt32_dll.CertNameToStr(CapiConstant.PKCS_7_OR_X509_ASN_ENCODING, ref info.Issuer, CapiConstant.CERT_X500_NAME_STR, null, 0);
          var sb = new StringBuilder(size);
          size = Crypt32_dll.CertNameToStr(CapiConstant.PKCS_7_OR_X509_ASN_ENCODING, ref info.Issuer, CapiConstant.CERT_X500_NAME_STR, sb, size);
          var Issuer = sb.ToString();

          if (Issuer.ContainsIgnoreCase("=BY"))
          {
            RevokeList revokeList = new RevokeList(Issuer, avFrom, nextUpdate, info.cCRLEntry);

            #region Расширения в СОС
            IntPtr intPtr = info.rgExtension;

            // rgExtension points to cExtension structs laid out back to back. With zero extensions
            // the loop body never runs.
            for (Int32 i = 0; i < info.cExtension; i++)
            {
              CERT_EXTENSION pext = Marshal.PtrToStructure<CERT_EXTENSION>(intPtr);
              var bl = pext.Value;
              string str = BlobToStr(bl, pext.pszObjId);
              revokeList.Extensions.Add(pext.pszObjId, str);
              // Steps through the native array by struct size.
              intPtr = (IntPtr)((long)intPtr + Marshal.SizeOf(typeof(CERT_EXTENSION)));
            }
            #endregion

            // Without an authority key identifier extension, the list is dropped even though its
            // issuer matched.
            if (revokeList.Extensions.TryGetValue(CapiConstant.szOID_AUTHORITY_KEY_IDENTIFIER2, out var keyId))
            {
              if (keyId.ContainsIgnoreCase("a555b2516310e253dfc62a975bcb9be678782dd5") ||
                keyId.ContainsIgnoreCase("7ac28d90bdd5e1f62ca0101d61dadcd1e6ac136c") ||
                keyId.ContainsIgnoreCase("99c826668f2d01b54a27ae658284092f2dab97fc"))  //СОС ГУЦ
              {
                data.Add(revokeList);
              }
            }
          }
        }
        catch
        {
          // Any exception while reading one CRL is swallowed here. That CRL is skipped, and the
          // loop goes on to the next one.
          Marshal.GetLastWin32Error();
        }
      }

      Crypt32_dll.CertFreeCRLContext(ptr);
      Crypt32_dll.CertCloseStore(hCA, 0);
      return data.ToArray();
    }
    #region Conversion funcs
    /// <summary>
    /// Calls CryptFormatObject twice, first with a null buffer to get the size and then with a
    /// buffer of that size, and returns the formatted text of an extension value.
    /// </summary>
    private static string BlobToStr(CRYPTOAPI_BLOB blob, string structType)
    {
      Int32 Size = 0;
      StringBuilder StringValue = null;
      Crypt32_dll.CryptFormatObject(CapiConstant.X509_ASN_ENCODING, 0, 0, IntPtr.Zero, structType, blob.pbData, blob.cbData, null, ref Size);
      StringValue = new StringBuilder(Size);
      Crypt32_dll.CryptFormatObject(CapiConstant.X509_ASN_ENCODING, 0, 0, IntPtr.Zero, structType, blob.pbData, blob.cbData, StringValue, ref Size);
      return StringValue.ToString();
    }
    #endregion
  }
}
