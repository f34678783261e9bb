namespace CryptProvider
{
  /// <summary>
  /// Holds OID strings and the file extension shared by the signing code; it has only constants, so
  /// there is nothing to instantiate.
  /// </summary>
  public sealed class CryptoConstants
  {
    /// <summary>
    /// Дата\время подписи (Pkcs9 signing time OID value)
    /// </summary>
    public const string CONST_Pkcs9SigningTime_Oid = "1.2.840.113549.1.9.5";

    ///<summary> Signed data content type </summary>
    public const string CONST_Pkcs9Data_Oid = "1.2.840.113549.1.7.1";

    /// <summary>
    /// Фамилия
    /// </summary>
    public const string famlOid = "2.5.4.4";

    /// <summary>
    /// ФИО
    /// </summary>
    public const string nameOid = "2.5.4.41";

    /// <summary>
    /// Имя
    /// </summary>
    public const string otchOid = "2.5.4.42";

    /// <summary>
    /// Компания|Организация
    /// </summary>
    public const string compOid = "2.5.4.10";

    /// <summary>
    /// Идентифкатор открытого ключа (subject key identifier)
    /// </summary>
    public const string subjKeyOid = "2.5.29.14";

    /// <summary>
    /// расширение файла подписи
    /// </summary>
    public const string p7sExt = ".p7s";
  }
}
