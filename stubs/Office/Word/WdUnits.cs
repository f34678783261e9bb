// Stand-in for Word's WdUnits enumeration (COM automation, Microsoft.Office.Interop.Word), with only the members 009 uses.
namespace Microsoft.Office.Interop.Word
{
    public enum WdUnits
    {
        wdLine = 5
    }
}
