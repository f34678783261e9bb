using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace BackEnd.Tests
{
    /// <summary>
    /// Makes the crypto stand-ins' stores with openssl at test time, in a temporary folder:
    /// avcm/ (AVCM_STORE): the CA certificate, the user's certificate with its key and signature OID set to
    /// BIGN's (1.2.112.0.2.0.34.101.45.12, the one AvCertificates keeps; bign itself is not served), a serial with
    /// the high bit set and a key id that begin with a 00 byte, and an attribute certificate for it; capi/
    /// (CRYPT32_STORE), store "ca": the CRLs of two C=BY CAs, the first with the national CA's key id that CrlHelper
    /// looks for.
    /// </summary>
    public sealed class CryptTestStore : IDisposable
    {
        public const string UserSerial = "00C3D2E1F0", AcSerial = "5E6F", CaKeyId = "a555b2516310e253dfc62a975bcb9be678782dd5";
        public static readonly string[] Ca1Revoked = { "0A0B", "0C0D" };
        public readonly string Dir;

        public CryptTestStore()
        {
            Dir = Path.Combine(Path.GetTempPath(), "crypt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Dir, "avcm"));
            Directory.CreateDirectory(Path.Combine(Dir, "capi", "ca"));
            var keyId = string.Join(":", Enumerable.Range(0, 20).Select(i => CaKeyId.Substring(i * 2, 2)));
            File.WriteAllText(Path.Combine(Dir, "x.cnf"), $@"[req]
distinguished_name=dn
[dn]
[ca1]
basicConstraints=critical,CA:TRUE
subjectKeyIdentifier={keyId}
[ca2]
basicConstraints=critical,CA:TRUE
subjectKeyIdentifier=hash
[user]
subjectKeyIdentifier=00:5A:6B:7C:8D:9E:AF:B0:C1:D2:E3:F4:05:16:27:38:49:5A:6B:7C
authorityKeyIdentifier=keyid
[ca1db]
database=index1.txt
serial=serial1
new_certs_dir=.
policy=any
default_md=sha256
default_crl_days=30
crl_extensions=crlext
[ca2db]
database=index2.txt
default_md=sha256
default_crl_days=30
crl_extensions=crlext
[crlext]
authorityKeyIdentifier=keyid:always
[any]
CN=optional
");
            var now = DateTime.UtcNow;
            string Revoked(string serial, int daysAgo, string reason) =>
                $"R\t{now.AddYears(1):yyMMddHHmmss}Z\t{now.AddDays(-daysAgo):yyMMddHHmmss}Z,{reason}\t{serial}\tunknown\t/CN=R{serial}\n";
            File.WriteAllText(Path.Combine(Dir, "index1.txt"), Revoked(Ca1Revoked[0], 3, "keyCompromise") + Revoked(Ca1Revoked[1], 2, "superseded"));
            File.WriteAllText(Path.Combine(Dir, "index2.txt"), Revoked("0E0F", 1, "keyCompromise"));
            foreach (var ca in new[] { "ca1", "ca2" })
            {
                OpenSsl($"req -x509 -newkey rsa:2048 -nodes -keyout {ca}.key -out {ca}.pem -days 365 -utf8 -subj \"/C=BY/O=Test/CN=Test {ca}\" -config x.cnf -extensions {ca}");
                OpenSsl($"ca -gencrl -name {ca}db -keyfile {ca}.key -cert {ca}.pem -out capi/ca/{ca}.crl -config x.cnf");
            }
            File.Copy(Path.Combine(Dir, "ca1.pem"), Path.Combine(Dir, "avcm", "ca1.pem"));
            OpenSsl("req -new -newkey rsa:2048 -nodes -keyout user.key -out user.csr -utf8 -subj \"/C=BY/O=ООО Тест/SN=Иванов/GN=Иван/CN=Иванов Иван\" -config x.cnf");
            // valid from yesterday, so a clock that steps back a little does not make it not yet valid
            File.WriteAllText(Path.Combine(Dir, "serial1"), UserSerial);
            OpenSsl($"ca -batch -name ca1db -keyfile ca1.key -cert ca1.pem -in user.csr -out user.pem -notext -utf8 -preserveDN -startdate {now.AddDays(-1):yyyyMMddHHmmss}Z -days 365 -config x.cnf -extensions user");
            OpenSsl("x509 -in user.pem -outform DER -out user.der");
            // sha256WithRSAEncryption -> bign-with-hbelt: both OIDs have 9 content bytes, so the DER keeps its lengths
            var der = File.ReadAllBytes(Path.Combine(Dir, "user.der"));
            byte[] rsa = { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x0B }, bign = { 0x2A, 0x70, 0x00, 0x02, 0x00, 0x22, 0x65, 0x2D, 0x0C };
            for (var i = 0; i + rsa.Length <= der.Length; i++)
                if (der.Skip(i).Take(rsa.Length).SequenceEqual(rsa)) Array.Copy(bign, 0, der, i, bign.Length);
            File.WriteAllBytes(Path.Combine(Dir, "user.der"), der);
            OpenSsl("x509 -inform DER -in user.der -out user.pem");
            File.WriteAllText(Path.Combine(Dir, "avcm", "user.pem"), File.ReadAllText(Path.Combine(Dir, "user.pem")) + File.ReadAllText(Path.Combine(Dir, "user.key")));
            // The attribute certificate (RFC 5755): its body with asn1parse -genconf, signed by the CA, then the whole.
            var ac = $@"[ac]
info=SEQUENCE:acinfo
alg=SEQUENCE:alg
sig=FORMAT:HEX,BITSTRING:{{0}}
[acinfo]
version=INTEGER:1
holder=SEQUENCE:holder
issuer=IMPLICIT:0,SEQUENCE:v2form
alg=SEQUENCE:alg
serial=INTEGER:0x{AcSerial}
validity=SEQUENCE:validity
attrs=SEQUENCE:attrs
[holder]
base=IMPLICIT:0,SEQUENCE:issuerserial
[issuerserial]
issuer=SEQUENCE:canames
serial=INTEGER:0x{UserSerial}
[v2form]
names=SEQUENCE:canames
[canames]
dn=EXPLICIT:4,SEQUENCE:caname
[caname]
rdn=SET:cnrdn
[cnrdn]
atv=SEQUENCE:cnatv
[cnatv]
type=OID:commonName
value=UTF8:Test ca1
[alg]
oid=OID:sha256WithRSAEncryption
null=NULL
[validity]
from=GENTIME:{now.AddDays(-1):yyyyMMddHHmmss}Z
to=GENTIME:{now.AddYears(1):yyyyMMddHHmmss}Z
[attrs]
a1=SEQUENCE:title
a2=SEQUENCE:unp
a3=SEQUENCE:title2
[title]
type=OID:title
values=SET:titlev
[titlev]
v=FORMAT:UTF8,UTF8String:Директор
[title2]
type=OID:title
values=SET:title2v
[title2v]
v=FORMAT:UTF8,UTF8String:Профессор
[unp]
type=OID:1.2.112.1.2.1.1.1.1.2
values=SET:unpv
[unpv]
v=PRINTABLESTRING:190000001
";
            File.WriteAllText(Path.Combine(Dir, "acinfo.cnf"), "asn1=SEQUENCE:acinfo\n" + ac.Replace("{0}", "00"));
            OpenSsl("asn1parse -genconf acinfo.cnf -noout -out acinfo.der");
            OpenSsl("dgst -sha256 -sign ca1.key -out acinfo.sig acinfo.der");
            var sig = BitConverter.ToString(File.ReadAllBytes(Path.Combine(Dir, "acinfo.sig"))).Replace("-", "");
            File.WriteAllText(Path.Combine(Dir, "ac.cnf"), "asn1=SEQUENCE:ac\n" + ac.Replace("{0}", sig));
            OpenSsl("asn1parse -genconf ac.cnf -noout -out avcm/user.ac");
            Environment.SetEnvironmentVariable("AVCM_STORE", Path.Combine(Dir, "avcm"));
            Environment.SetEnvironmentVariable("CRYPT32_STORE", Path.Combine(Dir, "capi"));
        }

        private void OpenSsl(string args)
        {
            var psi = new ProcessStartInfo("openssl", args) { WorkingDirectory = Dir, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception($"openssl {args}: {err.Result}");
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch { }
        }
    }
}
