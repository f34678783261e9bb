/*
 * Byte-backed two-member enum that IHierarchyItem exposes through Kind.
 */
namespace MELVILIA.AIS.EosDelo
{
    public enum HierarchyItemKind : byte
    {
        Вершина,
        Лист
    }
}
