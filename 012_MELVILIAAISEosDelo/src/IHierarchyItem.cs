/*
 * Contract for items that report a HierarchyItemKind through a read-only Kind property.
 */
namespace MELVILIA.AIS.EosDelo
{
    public interface IHierarchyItem
    {
        HierarchyItemKind Kind { get; }
    }
}
