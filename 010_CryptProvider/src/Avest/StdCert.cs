/*
 * Wraps an X509 certificate from the native store together with its attribute certificates. While
 * being built, it derives owner display strings from the subject name and the CN from the issuer
 * name. AvCertificates fills AttribCertificates after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace CryptProvider.Avest
{
    public sealed class StdCert : BaseCert
    {
        public StdCert(byte[] blob, X509Certificate2 originalCertificate, string serialNumber, DateTime? validFrom, DateTime? validUntil) : base(blob, serialNumber, validFrom, validUntil)
        {
            OriginalCertificate = originalCertificate;
            AttribCertificates = new List<AtrCert>();
            var distNames = AvSomeFuncs.DistNamesToDict(originalCertificate.SubjectName);
            // These AsnEncodedData objects are used only for their Oid. Constructing an Oid from a
            // value resolves its friendly name, and the subject name dictionary keys are compared
            // against that name.
            var lastNameData = new AsnEncodedData(new Oid(CryptoConstants.famlOid), originalCertificate.SubjectName.RawData);
            var firstNameData = new AsnEncodedData(new Oid(CryptoConstants.nameOid), originalCertificate.SubjectName.RawData);
            var middleNameData = new AsnEncodedData(new Oid(CryptoConstants.otchOid), originalCertificate.SubjectName.RawData);
            var legalNameData = new AsnEncodedData(new Oid(CryptoConstants.compOid), originalCertificate.SubjectName.RawData);
            // Matching ignores case. A missing entry gives a null value, which prints as nothing
            // in the strings below.
            var lastName = distNames.FirstOrDefault(x => x.Key.Equals(lastNameData.Oid.FriendlyName, StringComparison.OrdinalIgnoreCase)).Value;
            var firstName = distNames.FirstOrDefault(x => x.Key.Equals(firstNameData.Oid.FriendlyName, StringComparison.OrdinalIgnoreCase)).Value;
            var middleName = distNames.FirstOrDefault(x => x.Key.Equals(middleNameData.Oid.FriendlyName, StringComparison.OrdinalIgnoreCase)).Value;
            var legalName = distNames.FirstOrDefault(x => x.Key.Equals(legalNameData.Oid.FriendlyName, StringComparison.OrdinalIgnoreCase)).Value;

            // For example, last name "A", first name "B" and no middle name give "A B " with a
            // trailing space.
            OwnerPersonInfo = $"{lastName} {firstName} {middleName}";

            OwnerLegalInfo = legalName;

            // True only when the subject carries a non-empty value for the organisation OID.
            IsLegal = !string.IsNullOrEmpty(OwnerLegalInfo);

            // Uses ValidUntil from the base class; a null date leaves the parentheses with just
            // "до".
            FioAndUntilStr = $"{OwnerPersonInfo} (до {ValidUntil})";
            var distNamesIssuer = AvSomeFuncs.DistNamesToDict(originalCertificate.IssuerName);
            // Despite its name, this value comes from the issuer's CN entry, not the subject's.
            SubjectStr = distNamesIssuer["CN"];
        }

        public X509Certificate2 OriginalCertificate { get; }

        public List<AtrCert> AttribCertificates { get; set; }
        public bool IsLegal { get; }
        public string OwnerPersonInfo { get; }
        public string OwnerLegalInfo { get; }
        public string Subject => OriginalCertificate?.Subject ?? "";
        public string FioAndUntilStr { get; }
        public string SubjectStr { get; set; }
    }
}
