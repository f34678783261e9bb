// Part of the Excel stand-in (Microsoft.Office.Interop.Excel). 009's Name.cs and Names.cs, compiled here as the types of
// Workbook.Names, are copies embedded from the interop assembly and carry [TypeIdentifier]; the compiler refuses such
// embedded types across assemblies. Inside this namespace their [TypeIdentifier] names this plain attribute instead, so
// here they are ordinary interfaces of the stand-in, as in the interop assembly itself.
using System;

namespace Microsoft.Office.Interop.Excel
{
    [AttributeUsage(AttributeTargets.Interface)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute(string scope, string identifier) { }
    }
}
