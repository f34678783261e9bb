using System;

namespace CryptProvider.CAPI
{
  /// <summary>
  /// Отозванный сертификат
  /// </summary>
  public sealed class RevokedCertificate
  {
    /// <summary>
    /// Отозванный сертификат
    /// </summary>
    public RevokedCertificate(Guid parentCrlId, string serial, DateTime revokeTs, string reason)
    {
      CrlId = parentCrlId;
      Serial = serial;
      RevokeTs = revokeTs;
      // The text is fixed at construction using the current culture's date format.
      RevokeTsStr = revokeTs.ToString();
      Reason = reason;
    }
    /// <summary>
    /// Ссылка на СОС
    /// </summary>
    public Guid CrlId { get; }
    /// <summary>
    /// Сериный номер сертификата
    /// </summary>
    public string Serial { get; }
    /// <summary>
    /// Дата отзыва
    /// </summary>
    public DateTime RevokeTs { get; }
    /// <summary>
    /// Формат даты отзыва
    /// </summary>
    public string RevokeTsStr { get; }
    /// <summary>
    /// Причина отзыва
    /// </summary>
    public string Reason { get; }
  }
}
