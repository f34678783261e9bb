/*
 * Declares a COM-imported notification collection that can be enumerated and has one dispatch
 * method for sending a notification.
 */
namespace EOSENVIRONMENTLib // Единственная библиотечна, в которую входят нетиповые интерфейсы ESdo.
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Collections;
    using System.Reflection;


    /// <summary>
    /// Обычный интерфейс.
    /// </summary>
    [TypeIdentifier]
    [DefaultMember("Item")]
    [ComImport, Guid("6775E4A8-2D59-11D4-8FED-0050BAB081E1")]
    public interface INotifications : IEnumerable
    {
        /// <summary>
        /// Dispatch slot 4: vtKey is passed as a VARIANT and may be omitted, and the three integer
        /// arguments default to zero.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        void Notify([In, Optional, MarshalAs(UnmanagedType.Struct)] object vtKey, [In] int lOffset = 0, [In] int wParam = 0, [In] int lParam = 0);
    }
}
