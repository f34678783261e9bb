/*
 * Independent static string helpers: case-insensitive comparison of two objects' text, parsing
 * into nullable numbers and dates, stripping characters by set or class, cleaning up file names,
 * listing empty required fields, and copying a SecureString into a managed string. None holds
 * state, and most are extension methods on string.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Runtime.InteropServices;


namespace SolteTia.Extensions
{
  public static class StringExtensions
  {
    public static bool EqualsCaseInsensitive( object value1, object value2, bool trimValues )
    {
      // A null on either side gives false, even when both are null.
      if( value1 == null ) return false;
      if( value2 == null ) return false;

      var ss1 = Convert.ToString( value1 );
      var ss2 = Convert.ToString( value2 );

      if( trimValues )
      {
        ss1 = ss1.Trim();
        ss2 = ss2.Trim();
      }

      return ss1.Equals( ss2, StringComparison.OrdinalIgnoreCase );
    }

    public static string FormatGuid( this string source )
    {
      // For example, "ab-cd" becomes "ABCD".
      return source.Replace( "-", string.Empty ).ToUpper();
    }

    public static string GetAPCode( this string source )
    {
      // Keeps the text up to and including the first ')'. A string without one gets ')' appended,
      // so "abc" gives "abc)".
      return source.Split(')')[0] + ")";
    }

    public static DateTime? GetDateTimeNullable( this string source )
    {
      DateTime res;
      // A parse failure yields null rather than an exception; the date is read in the current
      // culture.
      return DateTime.TryParse( source, out res ) ? res : default(DateTime?);
    }

    public static int? GetIntNullable( this string source )
    {
      int res;
      return int.TryParse( source, out res ) ? res : default( int? );
    }

    public static short? GetShortNullable( this string source )
    {
      short res;
      return short.TryParse( source, out res ) ? res : default( short? );
    }

    public static string ReplaceInvalidFileNameChars( this string source, string replacer )
    {
      // Each split point gets one copy of replacer, so every invalid character is replaced one for
      // one, and "a:b" with "_" gives "a_b".
      return string.Join(replacer, source.Split(Path.GetInvalidFileNameChars()));
    }

    public static bool IsNotFilled(string[] fields, string[] fieldsNames, out string emptyFields)
    {
      emptyFields = string.Empty;
      // fields and fieldsNames are paired by index, so fieldsNames must be at least as long as
      // fields. For example, fields "", "x", null with names A, B, C give "A, C" and true.
      for (var i = 0; i < fields.Length; i++)
      {
        if (string.IsNullOrEmpty(fields[i]))
        {
          if (!string.IsNullOrEmpty(emptyFields))
            emptyFields += ", ";
          emptyFields += fieldsNames[i];
        }
      }
      return !string.IsNullOrEmpty(emptyFields);
    }

    public static string RemoveNonDigit(string str)
    {
      var intValue = "";
      for (var i = 0; i < str.Length; i++)
      {
        // Char.IsDigit accepts any Unicode decimal digit, not just ASCII 0-9.
        if (Char.IsDigit(str[i]))
          intValue += str[i];
      }
      return intValue;
    }

    public static string RemoveSmbls(string str, string removeSmbls, string notStartSmbls = null)
    {
      var targetValue = "";
      for (var i = 0; i < str.Length; i++)
      {
        if (removeSmbls.IndexOf(str[i]) == -1)
          targetValue += str[i];
      }
      // After every character listed in removeSmbls is dropped, one leading notStartSmbls prefix
      // is removed once. For example, "+7(900)" with "()" and "+7" gives "900".
      if (notStartSmbls != null && targetValue.StartsWith(notStartSmbls))
      {
        targetValue = targetValue.Substring(notStartSmbls.Length, targetValue.Length - notStartSmbls.Length);
      }
      return targetValue;
    }

    public static string OnlyCyrillicLetter(string str)
    {
      var targetValue = "";
      for (var i = 0; i < str.Length; i++)
      {
        // Each character is lowered only for the test, so uppercase Cyrillic letters are kept in
        // their original case, and all other characters are dropped.
        if ("абвгдеёжзийклмнопрстуфхцчшщъыьэюя".Contains(str[i].ToString().ToLower()))
          targetValue += str[i];
      }
      return targetValue;
    }

    public static string SecureStringToString(this SecureString securePassword)
    {
      if (securePassword == null)
        throw new ArgumentNullException("securePassword");

      IntPtr unmanagedString = IntPtr.Zero;
      try
      {
        unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
        return Marshal.PtrToStringUni(unmanagedString);
      }
      finally
      {
        // The unmanaged copy of the plain text is zeroed and freed here, even when PtrToStringUni
        // throws.
        Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
      }
    }

    public static string RemoveInvalidFileNameChars(this string source)
    {
      var builder = string.Copy(source);
      char[] invalid = Path.GetInvalidFileNameChars();
      foreach (var curInvalidChar in invalid)
      {
        // Each invalid file-name character becomes '_', so the length stays the same.
        builder = builder.Replace(curInvalidChar, '_');
      }
      return builder;
    }
  }
}
