using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    //
    // Summary:
    //     Represents a defined name that refers to a cell, range, formula, or value. The
    //     Excel object model enables you to define your own definitions for names, add
    //     those names to an object in the Excel object model, and return them as String
    //     values (for example, as the return value of the Application.ActiveSheet property).
    [DefaultMember("_Default")]
    [TypeIdentifier("000208B9-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Excel.Name")]
    [Guid("000208B9-0000-0000-C000-000000000046")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Name
    {
        //
        // Summary:
        //     The name of the range.
        [DispId(0)]
        string _Default { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][DispId(0)][return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
