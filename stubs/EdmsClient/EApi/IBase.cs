// Stands in for the EDMS client library's COM type EApi.IBase (the dual base interface of its objects); a plain interface, there is no COM here.
namespace EApi
{
    public interface IBase
    {
        int ErrCode { get; }
        string ErrText { get; }
    }
}
