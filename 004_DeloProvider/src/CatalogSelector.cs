/*
 * Groups two catalog-kind enums, one hierarchical and one list, each with a single member.
 */
using DeloProvider;
using EdExtensions;

using System.Windows.Forms;

namespace DeloProvider
{
    public static class CatalogSelector
    {
        public enum HierCatalogKind
        {
            Organiz,
        }

        public enum ListCatalogKind
        {
            Delivery,
        }
    }
}
