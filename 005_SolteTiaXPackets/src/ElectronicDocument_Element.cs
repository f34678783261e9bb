/*
 * Immutable description of one electronic document as listed in an inner inventory. The
 * constructor runs each value through a ParamVerifier, which only warns, and then stores
 * everything. It turns the creation time into a formatted string, so XDocForInnerInventory can
 * write it as is.
 */
using System;

namespace SolteTia.XPackets
{
    public sealed class ElectronicDocument_Element
    {
        public ElectronicDocument_Element(int numEDinArch,
                                           DateTime createTs,
                                           string title,
                                           int countFileED,
                                           long volumeFileDocument,
                                           string prevEDHashFiles,
                                           string prevEDHash,
                                           string hashED,
                                           string hashEDMetadata,
                                           string noteED)
        {
            var paramVer = new ParamVerifier("ElectronicDocument_Element");

            paramVer.Check_Int_MaxNumCount(nameof(numEDinArch), numEDinArch, 20);
            paramVer.Check_Str_MaxLength(nameof(title), title, 1500);
            paramVer.Check_Int_MinNumbers(nameof(countFileED), countFileED, 1);
            // Both hashes must be non-empty. The previous-document hashes are optional and get no
            // check, which matches their optional elements in the inventory.
            paramVer.Check_IsNullOrEmpty(nameof(hashED), hashED);
            paramVer.Check_IsNullOrEmpty(nameof(hashEDMetadata), hashEDMetadata);
            paramVer.Check_Str_MaxLength(nameof(noteED), noteED, 2000);

            NumEDinArch = numEDinArch;
            // Same pattern as FORMAT_DATE_AND_TIME, fixed here at construction: half past two in
            // the afternoon is stored as 14:30:00 after the date.
            CreateTs = createTs.ToString("yyyy-MM-dd HH:mm:ss");
            Title = title;
            CountFileED = countFileED;
            VolumeFileDocument = volumeFileDocument;
            PrevEDHashFiles = prevEDHashFiles;
            PrevEDHash = prevEDHash;
            HashED = hashED;
            HashEDMetadata = hashEDMetadata;
            NoteED = noteED;
        }

        public int NumEDinArch { get; }
        public string CreateTs { get; }
        public string Title { get; }
        public int CountFileED { get; }
        public long VolumeFileDocument { get; }
        public string PrevEDHashFiles { get; }
        public string PrevEDHash { get; }
        public string HashED { get; }
        public string HashEDMetadata { get; }
        public string NoteED { get; }
    }
}
