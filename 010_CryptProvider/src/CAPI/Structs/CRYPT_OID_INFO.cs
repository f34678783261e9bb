using System.Runtime.InteropServices;

namespace CryptProvider.CAPI.Structs
{
  //Отображает информацию об идентификаторе объекта X.509 (OID).
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
  struct CRYPT_OID_INFO
  {
    // The size, in bytes, of this structure.
    public uint cbSize;
    //A pointer to a null-terminated ANSI string with the OID
    [MarshalAs(UnmanagedType.LPStr)]
    public string pszOID;

    // A pointer to a null-terminated Unicode display name
    public string pwszName;
    // Identifies the algorithm group
    public uint dwGroupId;
    // This field contains one of the following algorithm identifiers
    public uint Algid;
    /// <summary>
    /// Extra content
    /// </summary>
    public uint ExtraInfo;

    public CRYPT_OID_INFO(int size)
    {
      cbSize = (uint)size;
      pszOID = null;
      pwszName = null;
      dwGroupId = 0;
      Algid = 0;
      ExtraInfo = 0;
    }
  }
}
