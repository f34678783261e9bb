using System;

namespace CryptProvider.Avest
{
    /// <summary>
    /// What a certificate and an attribute certificate share: serial number and validity period.
    /// </summary>
    public abstract class BaseCert
    {
        protected BaseCert(byte[] blob, string serialNumber, DateTime? validFrom, DateTime? validUntil)
        {
            SerialNumber = serialNumber;
            ValidFrom = validFrom;
            ValidUntil = validUntil;
        }

        public string SerialNumber { get; }
        public DateTime? ValidFrom { get; }
        public DateTime? ValidUntil { get; }

        /// <summary>
        /// Valid now; a missing bound does not limit the period.
        /// </summary>
        public bool IsActive => (ValidFrom == null || ValidFrom <= DateTime.Now) && (ValidUntil == null || DateTime.Now <= ValidUntil);
    }
}
