using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    //
    // Summary:
    //     Represents a collection of Name objects. Each Name object represents a defined
    //     name of a cell, a range of cells, a formula, or a constant value. Defined names
    //     can be used in formulas to identify and return values. The Excel object model
    //     enables you to define your own definitions for names, add those names to an object
    //     in the Excel object model, and return them as String values (for example, as
    //     the return value of the Application.ActiveSheet property).
    [DefaultMember("_Default")]
    [TypeIdentifier("000208B8-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Excel.Names")]
    [Guid("000208B8-0000-0000-C000-000000000046")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Names : IEnumerable
    {
        //
        // Summary:
        //     Adds a new defined name for the specified object. Corresponds to the Name(String,
        //     Object, Boolean, Object, XlXLMMacroType, Object, RefersTo, Object, XlCategory)
        //     method.
        //
        // Parameters:
        //   Name:
        //     Required. String. Defines the name of the Name object that this method adds
        //     to the collection. Follows the same rules as Microsoft Office Excel names with
        //     one restriction: if the new name specifies a range of cells, you must specify
        //     sheet name as well. An error is generated if the sheet name is not specified.
        //
        //   RefersTo:
        //     Optional Object. Defines the value of the Name object. If the object specifies
        //     a range, this is the top-left cell of the range. By default, the reference is
        //     relative to cell A1 on the active sheet unless the active sheet is an XLM macro
        //     sheet, in which case the cell is in the first empty column of the macro sheet
        //     (columns with hidden cells are not considered). The reference must be typed
        //     in A1-style (not R1C1-style) in the language of the macro. For example, in
        //     macros running in the English version of Microsoft Office Excel, use English
        //     letters to enter in the cell range, and in Danish, use Danish letters. If this
        //     reference is over more than one cell, the range of values is returned. If this
        //     reference is not a range (for example, if it's a string constant or a formula),
        //     this method adds a name bound to a constant string value, or to the formula that
        //     it refers to. If this argument is not specified, the new name refers to #REF!.
        //
        //   Visible:
        //     Optional Object. Sets or returns a Boolean value that determines whether the
        //     defined name is visible in the user interface. True if the defined name is visible
        //     in the user interface. The default value is True.
        //
        //   MacroType:
        //     Optional Object. Specifies the type of macro (defined name) to create. Can be
        //     one of the following constants:- xlCommand. Command macros from earlier versions
        //     of Microsoft Office Excel. (Same as xlFunction with Hidden = True.)- xlFunction.
        //     (Default) Excel worksheet functions. The function is visible in the worksheet.-
        //     xlNotXLM. Not a macro. Earlier versions of Excel set this to False.
        //
        //   ShortcutKey:
        //     Optional Object. Applies to commands only. Represents the key, or the character,
        //     to acheive the shortcut for the named command. If omitted, the command name does
        //     not have a shortcut.
        //
        //   Category:
        //     Optional Object. Use with functions only. Sets or returns the function come
        //     as listed in the Function Category box in the Paste Function dialog box. For
        //     more information, see XlCategory. If no category is specified, the function does
        //     not have a category. If this argument is set to a negative integer or 0, you
        //     will raise an error.
        //
        //   NameLocal:
        //     Optional Object. The localized name name of the object you are adding. If this
        //     argument is omitted but you have specified localized argument values (that you
        //     use for the Category argument), the you will raise an error.
        //
        //   RefersToLocal:
        //     Optional Object. The string that defines what the Name refers to using the language
        //     that the calling environment is using. Use this value with the RefersTo argument
        //     to create locale-specific names.
        //
        //   CategoryLocal:
        //     Optional Object. The category name of the object being added using the language
        //     that the calling environment is using. If this argument is omitted but you specified
        //     localized values for other argument values that require it (that is, specified
        //     the Category argument), then you raise an error.
        //
        //   RefersToR1C1:
        //     Optional. A formula that refers to cells, in R1C1-style reference. By default,
        //     the reference is relative to the upper-left cell. You can use a combination of
        //     absolute and relative references to use RefersTo successfully in your code.
        //
        //   RefersToR1C1Local:
        //     Optional. A formula that refers to cells, in R1C1-style reference using the language
        //     of the user running the macro. By default, the reference is relative to the
        //     upper-left cell. You can use a combination of absolute and relative references
        //     to use RefersTo successfully.
        //
        // Returns:
        //     Name
        [DispId(181)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        Name Add([MarshalAs(UnmanagedType.Struct)][In][Optional] object Name, [MarshalAs(UnmanagedType.Struct)][In][Optional] object RefersTo, [MarshalAs(UnmanagedType.Struct)][In][Optional] object Visible, [MarshalAs(UnmanagedType.Struct)][In][Optional] object MacroType, [MarshalAs(UnmanagedType.Struct)][In][Optional] object ShortcutKey, [MarshalAs(UnmanagedType.Struct)][In][Optional] object Category, [MarshalAs(UnmanagedType.Struct)][In][Optional] object NameLocal, [MarshalAs(UnmanagedType.Struct)][In][Optional] object RefersToLocal, [MarshalAs(UnmanagedType.Struct)][In][Optional] object CategoryLocal, [MarshalAs(UnmanagedType.Struct)][In][Optional] object RefersToR1C1, [MarshalAs(UnmanagedType.Struct)][In][Optional] object RefersToR1C1Local);
        //
        // Parameters:
        //   Index:
        //     Optional Object. As variant, the index number or name of the item you are returning
        //     as a member of the collection.
        //
        //   IndexLocal:
        //     Optional Variant. Specifies the index in the native language of the user (local
        //     name). If you omit this argument, then the item returned matches the name of
        //     the item you return as a member of the collection.
        //
        //   RefersTo:
        //     Optional Object. You can specify a reference in the A1 reference style (to set
        //     more than one name using a single name value). To do so, you must surround a
        //     reference in quotes, and include three equal signs prior to the beginning quotation
        //     mark and the end quotation mark, as in the following example:Range B3 must be
        //     named item:for each n in Names NameList=n.Name & vbCr & NameList NEXT MsgBox
        //     NameList
        //
        // Returns:
        //     Name
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        Name _Default([In][MarshalAs(UnmanagedType.Struct)][Optional] object Index, [In][MarshalAs(UnmanagedType.Struct)][Optional] object IndexLocal, [In][Optional][MarshalAs(UnmanagedType.Struct)] object RefersTo);
    }
}
