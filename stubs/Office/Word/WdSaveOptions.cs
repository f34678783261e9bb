// Stand-in for Word's WdSaveOptions enumeration (COM automation, Microsoft.Office.Interop.Word), with only the members 009 uses.
namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }
}
