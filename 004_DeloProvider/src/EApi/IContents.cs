namespace EApi
{
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Dual интерфейс остальных классов - IDUALBase
    /// </summary>
    [TypeIdentifier, ComImport, Guid("7E255140-0F79-11D2-B423-0800099D6A49")]
    public interface IContents : IBase
    {
        /// <summary>
        /// DispIds must match the COM type library; changing them breaks late-bound calls.
        /// </summary>
        [DispId(2)]
        string ErrText { [DispId(2)][MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Входной параметр token, мож отсутствовать в при вызове, для упрощения дальнейшего копирования кода, отчетностей, возможно Он будет всегда передаваться
        /// </summary>
        [DispId(66001), MethodImpl(MethodImplOptions.InternalCall)]
        void Prepare([In, MarshalAs(UnmanagedType.BStr)] string strPath, [In, MarshalAs(UnmanagedType.BStr)] string token = "");
        /// <summary>
        /// метод не обязательности использования. Обычно вызывается при выходе
        /// </summary>
        [DispId(66003), MethodImpl(MethodImplOptions.InternalCall)]
        void UnPrepare();
    }
}
