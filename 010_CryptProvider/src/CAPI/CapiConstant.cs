/*
 * Holds the numeric flags and OID strings that the CRL and hash helpers pass to the Windows
 * CryptoAPI calls. They cover store providers, store locations, encodings and two extension OIDs.
 */
namespace CryptProvider.CAPI {

    internal sealed class CapiConstant {
        //Certificate store provider types
        internal const int CERT_STORE_PROV_FILE = 3;
        internal const int CERT_STORE_PROV_REG = 4;
        internal const int CERT_STORE_PROV_FILENAME = 8;
        internal const int CERT_STORE_PROV_SYSTEM = 10;
        internal const int CERT_STORE_PROV_SYSTEM_REGISTRY = 13;
        internal const int CERT_STORE_PROV_LDAP = 16;

        //Certificate store read/write flags
        internal const int CERT_STORE_ENUM_ARCHIVED_FLAG = 512;
        internal const int CERT_STORE_OPEN_EXISTING_FLAG = 16384;
        internal const int CERT_STORE_READONLY_FLAG = 32768;

        //Certificate store open flags
        internal const int CERT_SYSTEM_STORE_CURRENT_USER = (1 << 16);
        /// <summary>
        /// Store locations sit in the high 16 bits of the flags word, so LOCAL_MACHINE is 2
        /// &lt;&lt; 16 = 131072 and CURRENT_USER is 65536.
        /// </summary>
        internal const int CERT_SYSTEM_STORE_LOCAL_MACHINE = (2 << 16);
        internal const int CERT_SYSTEM_STORE_SERVICES = (5 << 16);
        internal const int CERT_SYSTEM_STORE_USERS = (6 << 16);

        //Encoding types
        internal const int CERT_X500_NAME_STR = 3;
        internal const int CRYPT_ASN_ENCODING = 0x00000001;
        internal const int CRYPT_NDR_ENCODING = 0x00000002;
        internal const int X509_ASN_ENCODING = 0x00000001;
        internal const int X509_NDR_ENCODING = 0x00000002;
        internal const int PKCS_7_ASN_ENCODING = 0x00010000;
        internal const int PKCS_7_NDR_ENCODING = 0x00020000;
        /// <summary>
        /// The OR of both ASN flags gives 0x00010001. Name decoding in the CRL helpers passes this
        /// combined value.
        /// </summary>
        internal const int PKCS_7_OR_X509_ASN_ENCODING = PKCS_7_ASN_ENCODING | X509_ASN_ENCODING;

        //Extension OIDs
        internal const string szOID_CRL_REASON_CODE = "2.5.29.21";
        /// <summary>
        /// The CRL helpers look up this key in each list's Extensions dictionary, keyed by OID
        /// string.
        /// </summary>
        internal const string szOID_AUTHORITY_KEY_IDENTIFIER2 = "2.5.29.35";

    }
}
