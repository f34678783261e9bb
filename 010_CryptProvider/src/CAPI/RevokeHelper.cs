/*
 * Reads every CRL in the current user's "ca" system store whose issuer text contains "=BY" into
 * RevokeList objects, with no key identifier filter. It also fills in each list's tooltip and its
 * revoked certificates. Per CRL, the path runs from the context to CRL_INFO, then to the issuer
 * name and times, then to formatted extensions, and finally to one RevokedCertificate per CRL
 * entry. Each entry carries its serial, revocation date and formatted reason code.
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
  /// <summary>
  /// Помощник для работы со списками отозванных сертификатов
  /// </summary>
  public static class RevokeHelper
  {
    /// <summary>
    /// Запрос списка отозванных сертификатов
    /// </summary>
    public static void GetCrl(out List<RevokeList> soses)
    {
      // The out list is created first, so callers get an empty list when nothing matches.
      soses = new List<RevokeList>();

      IntPtr hCA = Crypt32_dll.CertOpenStoreStringPara(CapiConstant.CERT_STORE_PROV_SYSTEM, 0, IntPtr.Zero, CapiConstant.CERT_SYSTEM_STORE_CURRENT_USER, "ca");

      int i = 0;
      IntPtr ptr = IntPtr.Zero;
      IntPtr crlPrev = IntPtr.Zero;

      while (true)
      {
        try
        {
          ptr = Crypt32_dll.CertEnumCRLsInStore(hCA, crlPrev);

          if (ptr == IntPtr.Zero)
            break;
          // Set before parsing, so an exception later in this pass skips only the current CRL.
          crlPrev = ptr;

          var cntx = Marshal.PtrToStructure<CRL_CONTEXT>(ptr);
          var info = Marshal.PtrToStructure<CRL_INFO>(cntx.pCrlInfo);

          DateTime avFrom = DateTime.FromFileTime(info.ThisUpdate);
          DateTime nextUpdate = DateTime.FromFileTime(info.NextUpdate);

          int size = 0;  
          size = Crypt32_dll.CertNameToStr(CapiConstant.PKCS_7_OR_X509_ASN_ENCODING, ref info.Issuer, CapiConstant.CERT_X500_NAME_STR, null, 0);
          var sb = new StringBuilder(size);
          size = Crypt32_dll.CertNameToStr(CapiConstant.PKCS_7_OR_X509_ASN_ENCODING, ref info.Issuer, CapiConstant.CERT_X500_NAME_STR, sb, size);
          var Issuer = sb.ToString();

          if (Issuer.ContainsIgnoreCase("=BY"))
          {
            RevokeList revokeList = new RevokeList(Issuer, avFrom, nextUpdate, info.cCRLEntry);

            #region Расширения в СОС
            IntPtr intPtr = info.rgExtension;

            for (Int32 extIndex = 0; extIndex < info.cExtension; extIndex++)
            {
              CERT_EXTENSION pext = Marshal.PtrToStructure<CERT_EXTENSION>(intPtr);
              var bl = pext.Value;
              string str = BlobToStr(bl, pext.pszObjId);
              revokeList.Extensions.Add(pext.pszObjId, str);
              intPtr = (IntPtr)((long)intPtr + Marshal.SizeOf(typeof(CERT_EXTENSION)));
            }
            // Must run after the extension loop, because the tooltip is built from whatever
            // Extensions holds at the time of the call.
            revokeList.GenerateTooltip();
            #endregion

            #region Список отозванных сертификатов
            IntPtr crlEntry = info.rgCRLEntry;

            // rgCRLEntry is an array of cCRLEntry CRL_ENTRY structs, and crlEntry steps through it
            // one struct size at a time.
            for (Int32 entryIndex = 0; entryIndex < info.cCRLEntry; entryIndex++)
            {
              string serial = "";
              CRL_ENTRY entry = Marshal.PtrToStructure<CRL_ENTRY>(crlEntry);
              IntPtr dat = entry.SerialNumber.pbData;
              for (Int32 byteIndex = 0; byteIndex < entry.SerialNumber.cbData; byteIndex++)
              {
                byte serialByte = Marshal.ReadByte(dat);
                // Each byte is prepended, so the blob's byte order is reversed in the text.
                // PadLeft keeps two digits, so bytes 0x0A, 0x1B give "1B0A".
                serial = serialByte.ToString("X").PadLeft(2, '0') + serial;
                dat = (IntPtr)((long)dat + Marshal.SizeOf(typeof(byte)));
              }
              // Builds the 64-bit FILETIME from its halves. The cast of the low part to UInt32
              // keeps a high-bit low word from sign-extending over the high word.
              DateTime RevokeDate = DateTime.FromFileTime(((Int64)entry.RevocationDate.dwHighDateTime << 32) | (UInt32)entry.RevocationDate.dwLowDateTime);
              string code = "";
              // Reason stays an empty string when the entry has no extensions or no reason-code
              // extension.
              if (entry.cExtension != 0)
              {
                IntPtr pExt = Crypt32_dll.CertFindExtension(CapiConstant.szOID_CRL_REASON_CODE, entry.cExtension, entry.rgExtension);
                if (!pExt.Equals(IntPtr.Zero))
                {
                  CERT_EXTENSION reasonExt = Marshal.PtrToStructure<CERT_EXTENSION>(pExt);
                  code = BlobToStr(reasonExt.Value, CapiConstant.szOID_CRL_REASON_CODE);
                }
              }
              // revokeList.Id links each certificate back to the list that holds it.
              RevokedCertificate cert = new RevokedCertificate(revokeList.Id, serial, RevokeDate, code);
              revokeList.Certs.Add(cert);
              crlEntry = (IntPtr)((long)crlEntry + Marshal.SizeOf(typeof(CRL_ENTRY)));

            }
            #endregion

            i++;
            soses.Add(revokeList);
          }
        }
        catch { Marshal.GetLastWin32Error(); }
      }
      Crypt32_dll.CertFreeCRLContext(ptr);
      Crypt32_dll.CertCloseStore(hCA, 0);
    }
    #region Conversion funcs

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
