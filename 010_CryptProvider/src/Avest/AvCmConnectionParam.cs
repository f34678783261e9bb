using System.Runtime.InteropServices;

namespace CryptProvider.Avest
{
    /// <summary>
    /// A connection parameter of AvCmLogin. AvConnector logs in with none, so no field is read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct AvCmConnectionParam
    {
    }
}
