/*
 * Immutable pair of a document string and its hash; XDocForInventory writes each pair as one
 * ArchiveKeeping entry.
 */
namespace SolteTia.XPackets
{
    public sealed class ArchiveKeepingItem
    {
        public ArchiveKeepingItem(string docData, string hash)
        {
            Document = docData;
            Hash = hash;
        }
        public string Document { get; }
        public string Hash { get; }
    }
}
