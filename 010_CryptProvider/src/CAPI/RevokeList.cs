using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

namespace CryptProvider.CAPI
{
  /// <summary>
  /// Список отозванных сертификатов
  /// </summary>
  public sealed class RevokeList
  {
    /// <summary>
    /// Set only by ParseIssuer; null when the issuer has no CN or O component.
    /// </summary>
    private string _cn;
    private string _org;
    /// <summary>
    /// Список отозванных сертификатов
    /// </summary>
    public RevokeList(string issuer, DateTime availFrom, DateTime nextUpdate, int entriesCount)
    {
      // The new Guid links each RevokedCertificate back to this list; it differs on every load.
      this.Id = Guid.NewGuid();
      this.Issuer = issuer;
      this.AvailFrom = availFrom;
      this.NextUpdate = nextUpdate;
      this.EntriesCount = entriesCount;
      // Dictionary.Add throws on a duplicate extension OID, and the callers' catch block then
      // skips the whole CRL.
      this.Extensions = new Dictionary<string, string>();
      ParseIssuer();

      this.Certs = new List<RevokedCertificate>();
    }
    /// <summary>
    /// уникальный идентификатор
    /// </summary>
    public Guid Id { get; }
    /// <summary>
    /// Издатель
    /// </summary>
    public string Issuer { get; }
    /// <summary>
    /// Дата издания
    /// </summary>
    public DateTime AvailFrom { get; }
    /// <summary>
    /// СОС действителен до
    /// </summary>
    public DateTime NextUpdate { get; }
    /// <summary>
    /// количество отзывов
    /// </summary>
    public int EntriesCount { get; }
    /// <summary>
    /// Отозванные сертификаты
    /// </summary>
    public List<RevokedCertificate> Certs { get; set; }
    /// <summary>
    /// Расширения СОС
    /// </summary>
    public Dictionary<string, string> Extensions { get; set; }
    /// <summary>
    /// Данные для поля Tooltip
    /// </summary>
    public string Tooltip { get; set; }

    /// <summary>
    /// Общее имя издателя
    /// </summary>
    public string CN { get { return _cn; } }
    /// <summary>
    /// Организация издателя
    /// </summary>
    public string ORG { get { return _org; } }

    private void ParseIssuer()
    {
      X500DistinguishedName distinguishedName = new X500DistinguishedName(this.Issuer);

      string[] splitted = distinguishedName.Decode(X500DistinguishedNameFlags.UseNewLines).Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

      foreach (string s in splitted)
      {
        // Splitting on '=' keeps only the text before the first '=' inside a value. When an RDN
        // repeats, the last one wins.
        string[] sp = s.Split('=');
        if (sp[0].Equals("CN", StringComparison.OrdinalIgnoreCase))
          this._cn = sp[1];
        if (sp[0].Equals("O", StringComparison.OrdinalIgnoreCase))
          this._org = sp[1];
      }
    }
    /// <summary>
    /// Данные в всплывающей подсказке
    /// </summary>
    public void GenerateTooltip()
    {
      this.Tooltip = string.Join("\r\n", this.Extensions.Select((x) => { return x.Key + "=" + x.Value; }));
    }
  }
}
