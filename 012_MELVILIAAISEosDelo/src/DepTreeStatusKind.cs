/*
 * Four int-backed values, numbered zero to three in declaration order.
 */
namespace MELVILIA.AIS.EosDelo
{
    public enum DepTreeStatusKind : int
    {
        NoChild,
        ContainChilds,
        NoChilds_Deleted,
        ContainChilds_Deleted
    }
}
