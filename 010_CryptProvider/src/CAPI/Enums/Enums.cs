/*
 * Groups Win32 CryptoAPI and FormatMessage constants as uint-backed enums that can be passed
 * straight to native calls. The flag enums combine with |, e.g. FROM_SYSTEM | IGNORE_INSERTS =
 * 0x1000 | 0x200 = 0x1200.
 */
namespace CryptProvider.CAPI.Enums
{
    // https://learn.microsoft.com/en-us/windows/win32/api/wincrypt/nf-wincrypt-prov_enumalgs
    internal enum GetProvParamKind : uint
    {
        PP_ENUMALGS = 0x00000001,
        PP_ENUMALGS_EX = 0x00000016,
    }

    internal enum DwGetHashParamKind : uint
    {
        HP_ALGID = 0x00000001,
        HP_HASHVAL = 0x00000002,
        HP_HASHSIZE = 0x00000004,
    }

    // https://learn.microsoft.com/en-us/windows/win32/api/winbase/nf-winbase-formatmessagea?redirectedfrom=MSDN
    internal enum FormatMessageFlag : uint
    {
        ALLOCATE_BUFFER = 0x00000100,
        IGNORE_INSERTS = 0x00000200,
        FROM_SYSTEM = 0x00001000,
        ARGUMENT_ARRAY = 0x00002000,
        FROM_HMODULE = 0x00000800,
        FROM_STRING = 0x00000400,
    }

    internal enum AcquireContextFlag : uint
    {
        // Microsoft CSP options
        CRYPT_VERIFYCONTEXT = 0xF0000000,
        CRYPT_NEWKEYSET = 0x00000008,
        CRYPT_DELETEKEYSET = 0x00000010,
        CRYPT_MACHINE_KEYSET = 0x00000020,
        CRYPT_SILENT = 0x00000040,
        CRYPT_EXPORTABLE = 0x00000001,
    }
}
