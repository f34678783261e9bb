using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CryptProvider.Avest
{
    internal static class AvSomeFuncs
    {
        /// <summary>
        /// The subject key identifier (hex) of the listed certificate with this serial number; throws
        /// when there is no such certificate or it has no identifier.
        /// </summary>
        internal static string FindSubjectKeyIdBySerial(string serial)
        {
            var cert = AvCertificates.Current.FirstOrDefault(x => string.Equals(x.SerialNumber, serial, StringComparison.OrdinalIgnoreCase))
                ?? throw new Exception($"Сертификат с серийным номером {serial} не найден.");
            var ext = cert.OriginalCertificate.Extensions[CryptoConstants.subjKeyOid]
                ?? throw new Exception($"В сертификате {serial} нет идентификатора ключа субъекта.");
            return new X509SubjectKeyIdentifierExtension(ext, ext.Critical).SubjectKeyIdentifier;
        }

        /// <summary>
        /// The name's parts by their short names (CN, SN, G, O, ...); a repeated part keeps the last value.
        /// </summary>
        internal static Dictionary<string, string> DistNamesToDict(X500DistinguishedName name)
        {
            var result = new Dictionary<string, string>();
            foreach (var line in name.Decode(X500DistinguishedNameFlags.UseNewLines).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var i = line.IndexOf('=');
                if (i > 0)
                {
                    result[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
            }
            return result;
        }

        /// <summary>
        /// The signature algorithm OID of a DER certificate. Mono's X509Certificate2.SignatureAlgorithm
        /// throws for an OID it has no name for, BIGN's among them, so the OID is read from the DER.
        /// </summary>
        internal static string SignatureAlgorithmOid(byte[] der)
        {
            var i = 0;
            Header(der, ref i);            // Certificate
            var tbs = Header(der, ref i);  // tbsCertificate, skipped
            i += tbs;
            Header(der, ref i);            // signatureAlgorithm
            var end = Header(der, ref i) + i;
            var oid = new StringBuilder($"{der[i] / 40}.{der[i] % 40}");
            long v = 0;
            for (var j = i + 1; j < end; j++)
            {
                v = (v << 7) | (der[j] & 0x7Fu);
                if (der[j] < 0x80)
                {
                    oid.Append('.').Append(v);
                    v = 0;
                }
            }
            return oid.ToString();
        }

        /// <summary>
        /// Steps over a DER tag and length; returns the length.
        /// </summary>
        private static int Header(byte[] der, ref int i)
        {
            i++;
            int len = der[i++];
            if (len < 0x80)
            {
                return len;
            }
            var n = len & 0x7F;
            for (len = 0; n-- > 0;)
            {
                len = (len << 8) | der[i++];
            }
            return len;
        }
    }
}
