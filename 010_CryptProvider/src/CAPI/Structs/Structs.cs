/*
 * Mirrors wincrypt structures so native CRL memory can be read through interop: a CRL_CONTEXT
 * points to a CRL_INFO, whose counted arrays are runs of CRL_ENTRY and CERT_EXTENSION, with byte
 * data carried in CRYPTOAPI_BLOB. Every pointer is paired with a count, and it is valid only for
 * that many elements.
 */
using System.Runtime.InteropServices;

namespace CryptProvider.CAPI.Structs
{
    // https://learn.microsoft.com/en-us/windows/desktop/api/wincrypt/ns-wincrypt-crl_context
    internal struct CRL_CONTEXT
    {
        public int dwCertEncodingType;
        public nint pbCrlEncoded;
        public uint cbCrlEncoded;
        /// <summary>
        /// Raw pointer to a CRL_INFO, so reading it takes an explicit marshalling step such as
        /// Marshal.PtrToStructure.
        /// </summary>
        public nint pCrlInfo;
        public nint hCertStore;
    }

    internal struct CERT_EXTENSION
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        /// <summary>
        /// In a marshalled struct a bool defaults to a 4-byte Win32 BOOL, which matches the native
        /// field size.
        /// </summary>
        public bool fCritical;
        public CRYPTOAPI_BLOB Value;
    }

    // https://learn.microsoft.com/en-us/windows/desktop/api/wincrypt/ns-wincrypt-cryptoapi_blob
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct CRYPTOAPI_BLOB
    {
        /// <summary>
        /// Number of bytes at pbData; an empty blob has cbData 0, and pbData is then not read.
        /// </summary>
        public int cbData;
        public nint pbData;
    }

    // https://learn.microsoft.com/en-us/windows/desktop/api/wincrypt/ns-wincrypt-crl_info
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct CRL_INFO
    {
        public int dwVersion;
        public CRYPT_ALGORITHM_IDENTIFIER SignatureAlgorithm;
        public CRYPTOAPI_BLOB Issuer;
        /// <summary>
        /// A native FILETIME read as one 64-bit value: high word 1 and low word 0 give 4294967296
        /// hundred-nanosecond units, which DateTime.FromFileTimeUtc can convert.
        /// </summary>
        public long ThisUpdate;
        public long NextUpdate;
        public int cCRLEntry;
        /// <summary>
        /// Points to cCRLEntry consecutive CRL_ENTRY structures; when cCRLEntry is 0 there is
        /// nothing to read.
        /// </summary>
        public nint rgCRLEntry;
        public int cExtension;
        public nint rgExtension;
    }

    // https://learn.microsoft.com/en-us/windows/desktop/api/wincrypt/ns-wincrypt-crypt_algorithm_identifier
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct CRYPT_ALGORITHM_IDENTIFIER
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string pszObjId;
        public CRYPTOAPI_BLOB Parameters;
    }

    // https://learn.microsoft.com/en-us/windows/desktop/api/wincrypt/ns-wincrypt-crl_entry
    internal struct CRL_ENTRY
    {
        public CRYPTOAPI_BLOB SerialNumber;
        public System.Runtime.InteropServices.ComTypes.FILETIME RevocationDate;
        public int cExtension;
        public nint rgExtension;
    }

    internal struct FILETIME
    {
        /// <summary>
        /// The 64-bit time is ((long)dwHighDateTime &lt;&lt; 32) | (uint)dwLowDateTime. The low
        /// half must be widened as unsigned, or a set top bit sign-extends and overwrites the high
        /// half.
        /// </summary>
        public int dwLowDateTime;
        public int dwHighDateTime;
    }
}
