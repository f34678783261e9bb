/*
 * Declares the managed side of the native avcm.dll interface: status codes, flag sets and P/Invoke
 * entry points for sessions, login, certificate enumeration, signing and signature verification.
 * Every extern here returns an AvCmResult, where zero is success and each named failure is a small
 * offset from one base value. Handles travel as nint. Login fills a context handle hc that later
 * calls such as AvCmOpenCertEnum, Logout and VerifySignWI take as input. The enumeration handle
 * written by AvCmOpenCertEnum is then passed into AvCmEnumGet.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace CryptProvider.Avest
{
    /// <summary>
    /// Backed by uint so the high base value fits. Each error is AVCMR_BASE plus an offset, e.g.
    /// AVCMR_BAD_HANDLE = 0xE81F0000 + 4 = 0xE81F0004. Offsets 59 to 63, 106 to 111 and 122 to 127
    /// are not assigned, so such a code still casts to this enum but matches no named member.
    /// </summary>
    public enum AvCmResult : uint
    {
        AVCMR_BASE = 0xE81F0000, // satts base
        /// <summary>
        /// Plain zero rather than an offset from AVCMR_BASE, so success is a single comparison
        /// against zero.
        /// </summary>
        AVCMR_SUCCESS = 0,
        AVCMR_ALLOC_ERROR = AVCMR_BASE + 1,
        AVCMR_BAD_ATTR = AVCMR_BASE + 2,
        AVCMR_BAD_FORMAT = AVCMR_BASE + 3,
        AVCMR_BAD_HANDLE = AVCMR_BASE + 4,
        AVCMR_BAD_HC = AVCMR_BASE + 5,
        AVCMR_BAD_HCERT = AVCMR_BASE + 6,
        AVCMR_BAD_HENUM = AVCMR_BASE + 7,
        AVCMR_BAD_HMSG = AVCMR_BASE + 8,
        AVCMR_BAD_HSIGN = AVCMR_BASE + 9,
        AVCMR_BAD_NUMBER = AVCMR_BASE + 10,
        AVCMR_BAD_PASSWORD = AVCMR_BASE + 11,
        AVCMR_BUFFER_TOO_SMALL = AVCMR_BASE + 12,
        AVCMR_CERT_NOT_FOUND = AVCMR_BASE + 13,
        AVCMR_CERT_CA_INVALID = AVCMR_BASE + 14,
        AVCMR_CERT_CA_NOT_FOUND = AVCMR_BASE + 15,
        AVCMR_CERT_NOT_FOR_CRYPT = AVCMR_BASE + 17,
        AVCMR_CERT_NOT_FOR_SIGN = AVCMR_BASE + 18,
        AVCMR_CERT_SIGN_INVALID = AVCMR_BASE + 19,
        AVCMR_CERT_STORE_NOT_FOUND = AVCMR_BASE + 20,
        AVCMR_CONTAINER_NOT_FOUND = AVCMR_BASE + 21,
        AVCMR_CRL_INVALID = AVCMR_BASE + 22,
        AVCMR_CRL_NOT_FOUND = AVCMR_BASE + 23,
        AVCMR_DB_NOT_FOUND = AVCMR_BASE + 24,
        AVCMR_DEVICE_NOT_FOUND = AVCMR_BASE + 25,
        AVCMR_BUSY = AVCMR_BASE + 26,
        AVCMR_NO_DB_PARAMS = AVCMR_BASE + 27,
        AVCMR_NO_INPUT = AVCMR_BASE + 28,
        AVCMR_NO_SIGN = AVCMR_BASE + 29,
        AVCMR_ALREADY_INITIALIZED = AVCMR_BASE + 30,
        AVCMR_NOT_INITIALIZED = AVCMR_BASE + 31,
        AVCMR_BAD_DATE = AVCMR_BASE + 32,
        AVCMR_BAD_FLAGS = AVCMR_BASE + 33,
        AVCMR_BAD_THREAD = AVCMR_BASE + 34,
        AVCMR_DATE_NOT_VALID = AVCMR_BASE + 35,
        AVCMR_INTERNAL_ERROR = AVCMR_BASE + 36,
        AVCMR_NOT_FOUND = AVCMR_BASE + 37,
        AVCMR_NOT_IMPLEMENTED = AVCMR_BASE + 38,
        AVCMR_SIGN_INVALID = AVCMR_BASE + 39,
        AVCMR_USER_NO_AUTH = AVCMR_BASE + 40,
        AVCMR_BAD_PARAM = AVCMR_BASE + 41,
        AVCMR_BAD_FORMED_SIGN = AVCMR_BASE + 42,
        AVCMR_AVCSP_INIT_FAILED = AVCMR_BASE + 43,
        AVCMR_REGISTRY_ERROR = AVCMR_BASE + 44,
        AVCMR_WIN32_ERROR = AVCMR_BASE + 45,
        AVCMR_OTHER_RECIPIENT = AVCMR_BASE + 46,
        AVCMR_CTL_NOT_FOUND = AVCMR_BASE + 47,
        AVCMR_CERT_REVOKED = AVCMR_BASE + 48,
        AVCMR_CERT_NOT_TRUSTED = AVCMR_BASE + 49,
        AVCMR_CRL_EXPIRED = AVCMR_BASE + 50,
        AVCMR_CRL_ISSUER_NOT_FOUND = AVCMR_BASE + 51,
        AVCMR_CRL_ISSUER_EXPIRED = AVCMR_BASE + 52,
        AVCMR_CERT_STORE_BAD_VERSION = AVCMR_BASE + 53,
        AVCMR_MY_STORE_EMPTY = AVCMR_BASE + 54,
        AVCMR_USER_CANCEL = AVCMR_BASE + 55,
        AVCMR_RA_EXT_KEY_USAGE_NOT_ALLOWED = AVCMR_BASE + 56,
        AVCMR_RA_EXT_NOT_ALLOWED = AVCMR_BASE + 57,
        AVCMR_TOO_MANY_CERT = AVCMR_BASE + 58,
        AVCMR_PARAM_SPEC_NOT_FOUND = AVCMR_BASE + 64,
        AVCMR_CERT_NOT_RA = AVCMR_BASE + 65,
        AVCMR_ALREADY_EXISTS = AVCMR_BASE + 66,
        AVCMR_UNKNOWN_ERROR_CODE = AVCMR_BASE + 67,
        AVCMR_BAD_CRL_ISSUER = AVCMR_BASE + 68,
        AVCMR_OLD_CRL = AVCMR_BASE + 69,
        AVCMR_BAD_HCRL = AVCMR_BASE + 70,
        AVCMR_CERT_TEMPORARY_REVOKED = AVCMR_BASE + 71,
        AVCMR_REPEAT_AUTHENTICATION_ERROR = AVCMR_BASE + 72,
        AVCMR_DB_AUTHENTICATION_ERROR = AVCMR_BASE + 73,
        AVCMR_TOKEN_NOT_FOUND = AVCMR_BASE + 74,
        AVCMR_NO_CONTENT = AVCMR_BASE + 75,
        /// <summary>
        /// Listed out of order, but its offset 16 fills the slot between AVCMR_CERT_CA_NOT_FOUND
        /// (15) and AVCMR_CERT_NOT_FOR_CRYPT (17). It is a different code from
        /// AVCMR_CERT_ALREADY_EXPIRED (offset 77).
        /// </summary>
        AVCMR_CERT_EXPIRED = AVCMR_BASE + 16,
        AVCMR_CERT_NOT_VALID_YET = AVCMR_BASE + 76,
        AVCMR_CERT_ALREADY_EXPIRED = AVCMR_BASE + 77,
        AVCMR_INVALID_TOKEN = AVCMR_BASE + 78,
        AVCMR_BAD_KEY = AVCMR_BASE + 79,
        AVCMR_TOKEN_WRITE_ERROR = AVCMR_BASE + 80,
        AVCMR_REQUEST_DENIED = AVCMR_BASE + 81,
        AVCMR_BAD_BUFFER_PTR = AVCMR_BASE + 82,
        AVCMR_OBJ_LOCKED = AVCMR_BASE + 83,
        AVCMR_NO_RECIPIENTS = AVCMR_BASE + 84,
        AVCMR_ALG_NOT_SUPPORTED = AVCMR_BASE + 85,
        AVCMR_CERT_NOT_REVOKED = AVCMR_BASE + 86,
        AVCMR_REQUEST_FOR_CA_DENIED = AVCMR_BASE + 87,
        AVCMR_REQUEST_FOR_RA_DENIED = AVCMR_BASE + 88,
        AVCMR_REQUEST_FOR_REVOKE_DENIED = AVCMR_BASE + 89,
        AVCMR_INVALID_BASIC_CONSTRAINTS = AVCMR_BASE + 90,
        AVCMR_CRYPTSQL_SYNTAX_ERROR = AVCMR_BASE + 91,
        AVCMR_NOT_CONDITION = AVCMR_BASE + 92,
        AVCMR_VERIFY_ERROR = AVCMR_BASE + 93,
        AVCMR_BAD_DATA = AVCMR_BASE + 94,
        AVCMR_ORIGINAL_FILE_FOR_VERIFY_NOT_FOUND = AVCMR_BASE + 95,
        AVCMR_CERT_NOT_FOR_SIGN_CERT = AVCMR_BASE + 96, //Certificate has no extended key usage for signing certificates
        AVCMR_CERT_NOT_FOR_SIGN_CRL = AVCMR_BASE + 97, //Certificate has no extended key usage for signing CRLs
        AVCMR_CERT_UNKNOWN_CRITICAL_EXT = AVCMR_BASE + 98,
        AVCMR_CRL_UNKNOWN_CRITICAL_EXT = AVCMR_BASE + 99,
        AVCMR_INVALID_KEY_USAGE = AVCMR_BASE + 100,
        AVCMR_INVALID_RACERT = AVCMR_BASE + 101,
        AVCMR_CRLSERVER_ERROR = AVCMR_BASE + 102,
        AVCMR_LOADLIBPKCS11_ERROR = AVCMR_BASE + 103,
        AVCMR_CRLDP_BAD_PATH = AVCMR_BASE + 104,
        AVCMR_RENEW_BAD_ATTR = AVCMR_BASE + 105,
        AVCMR_POLICY_NOT_FOUND = AVCMR_BASE + 112,
        AVCMR_POLICY_NOT_APPLY = AVCMR_BASE + 113,
        AVCMR_CERT_NOT_FOR_SIGN_ACERT = AVCMR_BASE + 114,
        AVCMR_OCSP_ERROR = AVCMR_BASE + 115, //"OCSP communication error occurred" выпадает при проверке OCSP сертификата проверяемого документа, если доступ к серверу OCSP отсутствует
        AVCMR_KEY_ALREADY_EXPIRED = AVCMR_BASE + 116,
        AVCMR_PKCS11_TOKEN_NOT_PRESENTERROR = AVCMR_BASE + 117,
        AVCMR_PKCS11_ERROR = AVCMR_BASE + 118,
        AVCMR_LDAP_ACTION_NOT_FOUND = AVCMR_BASE + 119,
        AVCMR_SCEP_PENDING = AVCMR_BASE + 120,
        AVCMR_SCEP_ERROR = AVCMR_BASE + 121,
        AVCMR_OCSP_NOT_DEFINED = AVCMR_BASE + 128,
        AVCMR_EXTERNALCHECKS_ERROR2 = AVCMR_BASE + 129,
        AVCMR_CRL2_NOT_FOUND = AVCMR_BASE + 130,
        AVCMR_ORIGINATOR_NOT_FOUND = AVCMR_BASE + 131,
        AVCMR_ENC_ALG_BAD = AVCMR_BASE + 132,
        AVCMR_SCEP_ERROR2 = AVCMR_BASE + 133,
        AVCMR_OCSP_BAD_STATUS = AVCMR_BASE + 134,
        AVCMR_HTTP_ERROR = AVCMR_BASE + 135,
        AVCMR_SERVER_ERROR = AVCMR_BASE + 136,
        AVCMR_TLS_INCOMPLETE_CREDENTIALS = AVCMR_BASE + 137,
    }

    /// <summary>
    /// Bit mask for VerifySign and VerifySignWI. Members combine with |, e.g.
    /// AVCMF_VERIFY_ON_SIGN_DATE | AVCMF_NO_CRL_VERIFY = 0x01 | 0x20 = 0x21, while DEFAULT sets no
    /// bit.
    /// </summary>
    [Flags]
    public enum AvCmVerifySignFlag : uint
    {
        DEFAULT = 0x0,
        AVCMF_VERIFY_ON_SIGN_DATE = 0x01,
        AVCMF_NO_CRL_VERIFY = 0x20,
        AVCMF_IMPORT_CRL = 0x40000, //Strict flag
        AVCMF_NO_CERT_VERIFY = 0x8000000 //Check **only** signature itself
    }

    /// <summary>
    /// Passed to AvCmGetCertAttr and AvCmMsgSetAttribute. Without [Flags], each member is still one
    /// distinct bit, so a combination built with | reaches native code as the intended mask; only
    /// its ToString prints a number.
    /// </summary>
    public enum AvFlags
    {
        AVCMF_ATTR_BY_NUM = 0x0400000,
        AVCMF_ATTR_BY_OID = 0x0800000,
        AVCMF_ALLOC = 0x1000000,
        AVCMF_AS_STRING = 0x2000000
    }

    public static class Avcm
    {
        /// <summary>
        /// Resolved by the normal native library search on the first call to any import below. A
        /// missing DLL or export throws DllNotFoundException or EntryPointNotFoundException instead
        /// of returning an AvCmResult.
        /// </summary>
        public const string avcm_dll = "avcm.dll";

        #region Avest.CmLogin
        /// <summary>
        /// SetLastError = true makes the runtime save the Win32 last-error value right after the
        /// call for Marshal.GetLastWin32Error. errorPtr receives a raw native pointer that the
        /// marshaller neither reads nor frees.
        /// </summary>
        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CheckAvest")]
        public static extern AvCmResult CheckAvest(out nint errorPtr);

        /// <summary>
        /// Public while SessionClose is internal, so code outside this assembly can open a session
        /// but not close one.
        /// </summary>
        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SessionOpen")]
        public static extern AvCmResult SessionOpen();

        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SessionClose")]
        internal static extern AvCmResult SessionClose();

        /// <summary>
        /// Like every _Custom import here, this is declared without SetLastError, so the last-error
        /// value is not preserved afterwards and only the returned AvCmResult reports the outcome.
        /// </summary>
        [DllImport(avcm_dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AvCmInit_Custom")]
        public static extern AvCmResult AvCmInit(AvCmInitFlags flags);

        /// <summary>
        /// The array reaches native code as a bare pointer to its first element, so its length is
        /// known only through conn_param_count, which must equal conn_params.Length. hc goes by
        /// reference, so whatever the native side writes replaces the caller's handle variable.
        /// </summary>
        [DllImport(avcm_dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AvCmLogin_Custom")]
        public static extern AvCmResult AvCmLogin(
            [In][Out] int conn_param_count,
            [In]AvCmConnectionParam[] conn_params,
            [In][Out] ref nint hc,
            AvCmLoginFlags flags
        );

        [DllImport(avcm_dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AvCmLogout_Custom")]
        public static extern AvCmResult AvCmLogout([In][Out] ref nint hc);

        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "LoginSilent")]
        internal static extern AvCmResult LoginSilent(
            [In][Out] ref nint hc,
            out nint errorPtr
        );

        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "LoginWithAuth")]
        internal static extern AvCmResult LoginWithAuth(
            out nint errorPtr
        );

        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "LoginBySubjectKey")]
        internal static extern AvCmResult LoginBySubjectKey(
            out nint errorPtr
        );

        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "Logout")]
        internal static extern AvCmResult Logout(
            [In] nint hc,
            out nint errorPtr
        );
        #endregion
        #region Avest.CmCertEnum
        /// <summary>
        /// Opens an enumeration under context hc and writes its handle to hcert_enum, which
        /// AvCmEnumGet then takes as input. param_count plays the same length role for get_garams
        /// as conn_param_count does in AvCmLogin.
        /// </summary>
        [DllImport(avcm_dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AvCmOpenCertEnum_Custom")]
        public static extern AvCmResult AvCmOpenCertEnum(
            [In] nint hc,
            [In] int param_count,
            [In] AvCmEnumGetParam[] get_garams,
            [In][Out] ref nint hcert_enum,
            [In] AvCmOpenCertEnumFlags flags);

        /// <summary>
        /// Each call writes one handle back through the ref parameter; whether a step succeeded is
        /// reported only by the returned AvCmResult.
        /// </summary>
        [DllImport(avcm_dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AvCmEnumGet_Custom")]
        public static extern AvCmResult AvCmEnumGet(
            [In] nint hcert_enum,
            [In][Out] ref nint handle,
            [In] AvCmEnumGetFlags flags);

        /// <summary>
        /// attr_param is marshalled as an ANSI char* under the default CharSet, and null sends a
        /// null pointer. buffHandle and buffSize travel in both directions, so the native side may
        /// replace either value.
        /// </summary>
        [DllImport(avcm_dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AvCmGetCertAttr_Custom")]
        public static extern AvCmResult AvCmGetCertAttr(
            [In] nint certHandle,
            [In] AvAttrKind attr_id,
            [In] string attr_param,
            [In][Out] ref nint buffHandle,
            [In][Out] ref int buffSize,
            [In] AvFlags flags
        );
        #endregion
        #region Avest.CmCertSearch
        [DllImport(avcm_dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AvCmOpenAtrCertEnum_Custom")]
        public static extern AvCmResult AvCmOpenAtrCertEnum(
            [In] nint hc,
            [In][Out] ref nint hcert_enum,
            [In] nint parentCertHandle,
            [In] AvCmOpenCertEnumFlags flags);
        #endregion
        #region Avest.CreateSignature
        /// <summary>
        /// The paths and key id are marshalled as ANSI strings, so they must be representable in
        /// the current ANSI code page to reach native code unchanged.
        /// </summary>
        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateSign")]
        internal static extern AvCmResult CreateSign(
            string datFilePath,
            string sigFilePath,
            string subjKeyId,
            out nint errorPtr
            );

        /// <summary>
        /// errorPtr sits between subjKeyId and the two serial strings. Cdecl matches arguments by
        /// position alone, so this order must stay exactly as the native export declares it.
        /// </summary>
        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateSignWithAC")]
        internal static extern AvCmResult CreateSignWithAC(
            string datFilePath,
            string sigFilePath,
            string subjKeyId,
            out nint errorPtr,
            string acSerial,
            string pacSerial
            );

        /// <summary>
        /// buffHandle and buffSize go by reference, so the caller's variables must already hold the
        /// buffer pointer and its byte count before the call.
        /// </summary>
        [DllImport(avcm_dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "AvCmMsgSetAttribute_Custom")]
        public static extern AvCmResult AvCmMsgSetAttribute(
                [In] nint hmsg,
                [In] AttrIdKind attr_id,
                [In] string attr_param,
                [In] ref nint buffHandle,
                [In] ref int buffSize,
                [In] AvFlags flags
                );
        #endregion
        #region  Verification
        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "VerifySign")]
        internal static extern AvCmResult VerifySign(
            string datFilePath,
            string sigFilePath,
            AvCmVerifySignFlag verifyFlags,
            out nint errorPtr
            );

        [DllImport(avcm_dll, SetLastError = true, CallingConvention = CallingConvention.Cdecl, EntryPoint = "VerifySignWI")]
        internal static extern AvCmResult VerifySignWI(
            [In] nint hc,
            string datFilePath,
            string sigFilePath,
            AvCmVerifySignFlag verifyFlags,
            out nint errorPtr
        );
        #endregion
    }
    public enum Flax
    {
        NOL = 0,
        AVCM_TYPE = 0x26,               /* Тип атрибута: атрибут для кодирования */
        /// <summary>
        /// Evaluates to 0x100 | 0x0E = 0x10E, which shares the 0x04 and 0x02 bits with AVCM_TYPE
        /// (0x26); a test on those bits alone cannot tell the two apart.
        /// </summary>
        AVCM_TYPE_MY = 0x100 | 0x0E,    /* Атрибут для кодирования - битовая маска, система автоматически добавит признак чтения. */
        AVCMF_START = 0x80              /* Только для метода WebObject */
    }

    /// <summary>
    /// C# structs get sequential layout by default, so the field order here fixes the offsets
    /// native code reads: eight ushorts make 16 bytes, with wYear at offset 0 and wMilliseconds at
    /// offset 14.
    /// </summary>
    struct SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }
}
