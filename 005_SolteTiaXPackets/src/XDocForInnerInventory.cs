/*
 * Builds the inner inventory XML: totals for documents, files and volume, followed by one
 * ElectronicDocument entry per element, sorted by number. The totals come straight from the caller
 * and are not recomputed from edItems. Create does not use the settable properties or their
 * XmlArray attributes. They shape the output only when an instance is passed to XmlSerializer, for
 * example through XmlToStrConverter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SolteTia.XPackets
{
    public sealed class XDocForInnerInventory : BaseXmlDocument
    {
        public XDocument Create(int countDoc,
                                 int countFile,
                                 long countVolumeDoc,
                                 List<ElectronicDocument_Element> edItems)
        {
            var paramVer = new ParamVerifier("XDocForInnerInventory");
            paramVer.Check_Int_MinValue(nameof(countDoc), countDoc, 1);
            paramVer.Check_Int_MinValue(nameof(countFile), countFile, 1);
            paramVer.Check_Int_MinValue(nameof(countVolumeDoc), countVolumeDoc, 1);
            // edItems must not be null, since OrderBy below dereferences it; an empty list only
            // warns and yields an empty ListElectronicDocuments.
            paramVer.Check_List_HasItems(nameof(edItems), edItems);

            var xDoc = new XDocument(_xdeclaration);
            var invNode = new XElement("InnerInventory");
            xDoc.Add(invNode);

            invNode.Add(new XElement("CountDoc", countDoc));
            invNode.Add(new XElement("CountFile", countFile));
            invNode.Add(new XElement("CountVolumeDoc", countVolumeDoc));

            var listED = new XElement("ListElectronicDocuments");
            invNode.Add(listED);

            // OrderBy is stable, so entries numbered 3, 1, 1 are written as 1, 1, 3, with the two
            // 1s in their input order. The caller's list itself is left unsorted.
            var edList = edItems.OrderBy(x => x.NumEDinArch).ToList();

            foreach (var ed in edList)
            {
                var edNode = new XElement("ElectronicDocument");
                listED.Add(edNode);

                edNode.Add(new XElement("NumEDinArch", ed.NumEDinArch));
                edNode.Add(new XElement("CreateTs", ed.CreateTs));
                edNode.Add(new XElement("Title", ed.Title));
                edNode.Add(new XElement("CountFileED", ed.CountFileED));
                edNode.Add(new XElement("VolumeFileDocument", ed.VolumeFileDocument));

                // The two previous-document hashes are optional and omitted when empty. NoteED is
                // always written, as an empty element when null.
                if (!string.IsNullOrEmpty(ed.PrevEDHashFiles))
                    edNode.Add(new XElement("PrevEDHashFiles", ed.PrevEDHashFiles));

                if (!string.IsNullOrEmpty(ed.PrevEDHash))
                    edNode.Add(new XElement("PrevEDHash", ed.PrevEDHash));

                edNode.Add(new XElement("HashED", ed.HashED));
                edNode.Add(new XElement("HashEDMetadata", ed.HashEDMetadata));
                edNode.Add(new XElement("NoteED", ed.NoteED));
            }

            return xDoc;
        }

        public int CountDoc { get; set; }
        public int CountFile { get; set; }
        public long CountVolumeDoc { get; set; }

        [System.Xml.Serialization.XmlArray("ListElectronicDocuments")]
        [System.Xml.Serialization.XmlArrayItem("ElectronicDocument")]
        public List<ElectronicDocument_Element> ListElectronicDocuments { get; set; }
    }


}
