using System;
using System.IO;
using System.Runtime.InteropServices;
using CryptProvider.CAPI.Structs;
using CryptProvider.CAPI.Externals;
using CryptProvider.CAPI.Enums;

namespace CryptProvider.CAPI
{
  /// <summary>
  /// Computes BELT hashes through the provider type 422 CSP. The algorithm id is looked up once
  /// from the OID when the class is first used.
  /// </summary>
  public static class HashHelper
  {
    // Идентификатор БЕЛТ алгоритма хеширования (Центра сертификации)
    public const string BeltOid = "1.2.112.0.2.0.34.101.31.81";

    private const uint AvestProvType = 0x1a6; // 422
    // Идентификатор БЕЛТ алгоритма хеширования (Контейнер)
    static private UInt32 BeltAlgId;

    static HashHelper()
    {
      // If the OID is not registered, BeltAlgId stays 0 and CryptCreateHash fails, which makes the
      // hash methods return an empty or error string.
      FindBeltId();
    }

    private static void FindBeltId()
    {
      IntPtr pOidInfo = Crypt32_dll.CryptFindOIDInfo(CapiConstant.X509_ASN_ENCODING, BeltOid, 0);

      if (pOidInfo != IntPtr.Zero)
      {
        CRYPT_OID_INFO oidInfo = (CRYPT_OID_INFO)Marshal.PtrToStructure(pOidInfo, typeof(CRYPT_OID_INFO));
        BeltAlgId = oidInfo.Algid;
      }
    }
    /// <summary>
    /// Получить hash текста
    /// </summary>
    public static string CalcBeltOfContent(string text)
    {
      //буфер для hash
      var filePath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.txt");

      //Write to File
      File.WriteAllText(filePath, text);

      // The text is written with File.WriteAllText's default UTF-8 encoding and no BOM, so the
      // hash covers those bytes, not UTF-16.
      var result = CalcBeltOfFile(filePath);


      //Delete file
      try
      {
        File.Delete(filePath);
      }
      catch { }

      //result
      return result;
    }
    /// <summary>
    /// Получить hash списка строк
    /// </summary>
    public static string CalcBeltOfContent(System.Collections.Generic.IEnumerable<string> strings)
    {
      //буфер для hash
      // Each call has a temp file of its own, so calls at the same time do not share one.
      var filePath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.txt");

      // Strings are joined with no separator, so ["ab","c"] and ["a","bc"] give the same hash.
      File.WriteAllText(filePath, string.Join("", strings));

      var result = CalcBeltOfFile(filePath);

      File.Delete(filePath);

      return result;
    }
    /// <summary>
    /// Расчет Бельт для файла
    /// </summary>
    /// <param name="filePath">Путь к файлу</param>
    public static string CalcBeltOfFile(string filePath)
    {
      // Throws only when the file is missing; provider failures return an empty string or the
      // system error text instead of throwing.
      if (!File.Exists(filePath))
        throw new FileNotFoundException("Файл '" + filePath + "'  не найден.");

      string hashString = string.Empty;

      //дескриптор hash
      IntPtr hash = IntPtr.Zero;

      IntPtr hProv = IntPtr.Zero;
      try
      {
        // The flag 0xF0000000 asks for a context without key container access, which is enough for
        // hashing.
        if (!Advapi32_dll.CryptAcquireContext(ref hProv, string.Empty, string.Empty, AvestProvType, (uint)AcquireContextFlag.CRYPT_VERIFYCONTEXT))
        {
          return hashString;
        }
        if (!Advapi32_dll.CryptCreateHash(hProv, BeltAlgId, IntPtr.Zero, 0, ref hash))
        {
          return hashString;
        }

        //создаем файловый поток для чтения
        using (FileStream fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
          using (BinaryReader bReader = new BinaryReader(fStream, System.Text.Encoding.ASCII))
          {
            //считаем порцию данных
            const int pageSize = 32768;
            byte[] data = bReader.ReadBytes(pageSize);
            while (data.Length != 0)
            {
              if (!Advapi32_dll.CryptHashData(hash, data, (uint)data.Length, 0))
              {
                return hashString;
              }
              data = bReader.ReadBytes(pageSize);
            }
          }
        }



        // Assumes a 32-byte (256-bit) digest; parameter 2 asks for the hash value. A larger digest
        // makes the call fail.
        byte[] hashBytes = new byte[32];
        uint hashSize = 32;
        if (!Advapi32_dll.CryptGetHashParam(hash, (uint)DwGetHashParamKind.HP_HASHVAL, hashBytes, ref hashSize, 0))
        {
          return hashString;
        }

        //конвертируем в строку
        hashString=BitConverter.ToString(hashBytes)?.Replace("-", "").ToUpper();
      }
      catch(Exception ex)
      {
        throw ex;
      }
      finally
      {
        // Reads the last Win32 error even on success. A leftover nonzero code turns an empty
        // result into message text, so callers cannot rely on an empty string meaning failure.
        var err = ProcessLastError();

        if (!string.IsNullOrEmpty(err) && string.IsNullOrEmpty(hashString))
          hashString = err;

        if (hash != IntPtr.Zero)
          Advapi32_dll.CryptDestroyHash(hash);
        if (hProv != IntPtr.Zero)
          Advapi32_dll.CryptReleaseContext(hProv, 0);
      }

      return hashString;
    }

    private static string ProcessLastError()
    {
      try
      {
        int code = Marshal.GetLastWin32Error();
        if (code == 0) return null;

        var sb = new System.Text.StringBuilder(256);
        // With ALLOCATE_BUFFER the text comes back through the out StringBuilder; any exception is
        // caught below and its message returned.
        Kernel32_dll.FormatMessage(FormatMessageFlag.ALLOCATE_BUFFER | FormatMessageFlag.FROM_SYSTEM | FormatMessageFlag.IGNORE_INSERTS, IntPtr.Zero, code, 0, out sb, sb.Capacity, IntPtr.Zero);
        return sb.ToString().Trim();
      }
      catch (Exception ex) { return ex.Message; }
    }

    /// <summary>
    /// Проверка Hash для файла
    /// </summary>
    public static bool CheckHashOfFile(string filePath, string hashForCompare)
    {
      // A case-sensitive ordinal compare against uppercase hex with no dashes; an error string
      // from CalcBeltOfFile never matches a real hash.
      if (CalcBeltOfFile(filePath).Equals(hashForCompare))
        return true;

      return false;
    }
    /// <summary>
    /// Проверка Hash для текста
    /// </summary>
    public static bool CheckHashContent(string content, string hashForCompare)
    {
      if (CalcBeltOfContent(content).Equals(hashForCompare))
        return true;

      return false;
    }
  }
}
