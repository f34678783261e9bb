/*
 * Declares the CryptoAPI calls for one hashing pass, meant to run in this order: acquire a
 * provider context, create a hash on it, feed data, read the value, then destroy the hash and
 * release the context. Each returns false on failure, and SetLastError lets the caller read the
 * Win32 code through Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace CryptProvider.CAPI.Externals
{
  /// <summary>
  /// advapi32.dll CryptoAPI hashing imports used by HashHelper.
  /// </summary>
  internal static class Advapi32_dll
  {
    private const string advapi32 = "advapi32.dll";

    /// <summary>
    /// Because CharSet is Unicode, the marshaller binds this declaration to the wide-character
    /// CryptAcquireContextW export.
    /// </summary>
    [DllImport(advapi32, CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CryptAcquireContext(ref IntPtr phProv, string pszContainer, string pszProvider, uint dwProvType, uint dwFlags);

    [DllImport(advapi32, SetLastError = true)]
    internal static extern bool CryptCreateHash(IntPtr hProv, uint algid, IntPtr hKey, uint dwFlags, ref IntPtr phHash);

    [DllImport(advapi32, SetLastError = true)]
    internal static extern bool CryptHashData(IntPtr hHash, byte[] pbData, uint dwDataLen, uint dwFlags);

    /// <summary>
    /// pdwDataLen is in and out: on entry it holds the buffer size, and on return it holds the
    /// number of bytes written.
    /// </summary>
    [DllImport(advapi32, SetLastError = true)]
    internal static extern bool CryptGetHashParam(IntPtr hHash, uint dwParam, [Out] byte[] pbData, ref uint pdwDataLen, uint dwFlags);

    [DllImport(advapi32, SetLastError = true)]
    internal static extern bool CryptDestroyHash(IntPtr hHash);

    [DllImport(advapi32, SetLastError = true)]
    internal static extern bool CryptReleaseContext(IntPtr hProv, uint dwFlags);
  }
}
