using System;
using System.Runtime.InteropServices;
using System.Text;
using CryptProvider.CAPI.Enums;

namespace CryptProvider.CAPI.Externals
{
  /// <summary>
  /// kernel32.dll imports used by HashHelper to read the last error.
  /// </summary>
  internal static class Kernel32_dll
  {
    /// <summary>
    /// With ALLOCATE_BUFFER the text comes back through lpBuffer as a buffer the function allocates.
    /// </summary>
    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern int FormatMessage(FormatMessageFlag dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, out StringBuilder lpBuffer, int nSize, IntPtr Arguments);
  }
}
