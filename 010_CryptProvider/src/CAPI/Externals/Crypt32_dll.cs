/*
 * Declares the crypt32 calls for opening a certificate store by name, walking its CRLs, rendering
 * names and encoded values as text, and looking up extensions and OID info. CertEnumCRLsInStore
 * frees the previous context it is given, so CertFreeCRLContext is needed only when a walk stops
 * early, and CertCloseStore comes last.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using CryptProvider.CAPI.Structs;

namespace CryptProvider.CAPI.Externals
{
  /// <summary>
  /// crypt32.dll imports used by CrlHelper, RevokeHelper and HashHelper.
  /// </summary>
  internal static class Crypt32_dll
  {
    private const string crypt32 = "crypt32.dll";

    /// <summary>
    /// The generic pvPara argument is typed as a string here, so a store name can be passed
    /// directly.
    /// </summary>
    [DllImport(crypt32, EntryPoint = "CertOpenStore", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern IntPtr CertOpenStoreStringPara(int storeProvider, int encodingType, IntPtr hCryptProv, int flags, string pvPara);

    [DllImport(crypt32, SetLastError = true)]
    internal static extern IntPtr CertEnumCRLsInStore(IntPtr hCertStore, IntPtr pPrevCrlContext);

    /// <summary>
    /// Returns the number of characters including the terminating null; a null psz with csz 0
    /// returns the size needed.
    /// </summary>
    [DllImport(crypt32, CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int CertNameToStr(int dwCertEncodingType, ref CRYPTOAPI_BLOB pName, int dwStrType, StringBuilder psz, int csz);

    /// <summary>
    /// lpszStructType is marshalled as ANSI despite CharSet.Unicode, because the API takes an ANSI
    /// OID string.
    /// </summary>
    [DllImport(crypt32, CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CryptFormatObject(int dwCertEncodingType, int dwFormatType, int dwFormatStrType, IntPtr pFormatStruct,
      [MarshalAs(UnmanagedType.LPStr)] string lpszStructType, IntPtr pbEncoded, int cbEncoded, StringBuilder pbFormat, ref int pcbFormat);

    /// <summary>
    /// Returns zero when the OID is absent, otherwise a pointer into rgExtensions.
    /// </summary>
    [DllImport(crypt32, SetLastError = true)]
    internal static extern IntPtr CertFindExtension([MarshalAs(UnmanagedType.LPStr)] string pszObjId, int cExtensions, IntPtr rgExtensions);

    [DllImport(crypt32, SetLastError = true)]
    internal static extern bool CertFreeCRLContext(IntPtr pCrlContext);

    [DllImport(crypt32, SetLastError = true)]
    internal static extern bool CertCloseStore(IntPtr hCertStore, int dwFlags);

    [DllImport(crypt32)]
    internal static extern IntPtr CryptFindOIDInfo(int dwKeyType, [MarshalAs(UnmanagedType.LPStr)] string pvKey, int dwGroupId);
  }
}
