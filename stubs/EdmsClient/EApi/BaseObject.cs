// Stands in for the error state (ErrCode, ErrText) that every object of the EDMS client library's COM API EApi reports.
namespace EApi
{
    public abstract class BaseObject : IBase
    {
        public int ErrCode { get; set; }
        public string ErrText { get; set; }
    }
}
