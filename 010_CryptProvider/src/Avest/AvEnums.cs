/*
 * Numeric codes and flags handed to the avcm.dll calls, plus the parameter struct used to filter a
 * certificate enumeration. The values are passed to the native side as they stand.
 */
using System.Runtime.InteropServices;

namespace CryptProvider.Avest
{
    /// <summary>
    /// Attribute identifiers for signature data. They are separate from AvAttrKind, which the
    /// certificate readers pass as attr_id.
    /// </summary>
    public enum AttrIdKind
    {
        AVCM_ATTRIBUTE_CERTS = 803,
        AVCM_PKCS7_CERTS = 832,
        AVCM_PKCS7_CRLS = 833,
        AVCM_AUTH_AS_STRING = 4118,
        AVCM_UNAUTH_AS_STRING = 4119
    }

    /// <summary>
    /// Values passed as attr_id to AvCmGetCertAttr. They select whether a call returns a blob, a
    /// string, a count or a date.
    /// </summary>
    public enum AvAttrKind
    {
        AVCM_SERIAL_AS_STRING = 4110,
        AVCM_BLOB = 45,
        AVCM_BASE_SERIAL_AS_STRING = 4177,
        AVCM_ATTR_AS_STRING = 4163,
        AVCM_ATTR_COUNT = 804,
        AVCM_ATTR_OID = 4162,
        AVCM_ATTR_OID_NAME = 4164,
        AVCM_NOT_BEFORE = 26,
        AVCM_NOT_AFTER = 27
    }

    public enum AvCmInitFlags
    {
        AVCMF_STARTUP = 0x00000001,

        AVCMF_SHUTDOWN = 0x00000002
    }

    public enum AvCmLoginFlags
    {
        /// <summary>
        /// Each of these values is a single distinct bit.
        /// </summary>
        AVCMF_NO_AUTH = 0X00000004,         // no authentication (empty PIN)
        AVCMF_FORCE_TOKEN_CONTROL = 0x00010000, // force token control
        AVCMF_DENY_TOKEN_CONTROL = 0x00020000,  // disable token control
        AVCMF_IGNORE_CRL_ABSENCE = 0X00000001,   // Ignore the absence of a CRL at login time
        AVCMF_RELOGIN = 0X00000100,   // Allow relogin
        AVCMF_SILENT = 0X00000040    // Silent mode
    }
    public enum AvCmOpenCertEnumFlags
    {
        AVCMF_ALL_CERT = 0X00008000,// all certificates
        AVCMF_REQUEST_RESULT = 0X00000001
    }
    public enum AvCmEnumGetFlags
    {
        AVCMF_START = 0x00000080, // open certificate enumeration
        AVCMF_NEXT = 0X00000040 // next enumeration
    }
    /// <summary>
    /// The layout is sequential so the fields line up with the native structure. param points at an
    /// int that the caller must keep alive for the duration of the call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AvCmEnumGetParam
    {
        public int param_id;
        public int param_spec;
        public unsafe int* param;
    }
}
