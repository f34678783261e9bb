/*
 * Holds small helpers for native interop and list view display. They convert SYSTEMTIME and native
 * pointers to managed values, and turn on double buffering and the Explorer theme for a ListView.
 */
using CryptProvider.Avest;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CryptProvider.Extensions
{
  internal static class CryptProviderExtensions
  {
    [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
    internal static extern int SetWindowTheme(IntPtr hwnd, string pszSubAppName, string pszSubIdList);

    internal static DateTime ToDateTime(this SYSTEMTIME st)
    {
      // Milliseconds are dropped. Out-of-range fields make the DateTime constructor throw.
      return new DateTime(st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond);
    }
    internal static T ConvertTo<T>(this IntPtr ptr)
    {
      return (T)Marshal.PtrToStructure(ptr, typeof(T));
    }
    internal static void Enhance(this ListView lv)
    {
      // SetStyle is protected on Control, so reflection is used to switch on
      // OptimizedDoubleBuffer.
      typeof(Control).GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                  .Invoke(lv, new object[] { System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true });

      SetWindowTheme(lv.Handle, "Explorer", null);
    }
  }
}
