/*
 * Builds the inventory XML for a set of archive keeping units. It writes store kind, title,
 * description, index, fund number and keeping count, followed by a ListItems element with one
 * ArchiveKeeping entry per item in the caller's order. None of the header strings is optional: a
 * null one is written as an empty element rather than left out.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SolteTia.Enums;

namespace SolteTia.XPackets
{
    public sealed class XDocForInventory : BaseXmlDocument
    {
        public XDocument Create(StoreAttributeKind storeKind,
                                 string title,          //не должно быть Null если есть дескриптор!
                                 string inDesc,         //не должно быть Null если есть дескриптор!
                                 string index,          //должно быть Null если есть дескриптор!
                                 string fundNumber,     //должно быть Null если есть дескриптор!
                                 int numKeeping,
                                 List<ArchiveKeepingItem> akItems)
        {
            var paramVer = new ParamVerifier("XDocForInventory");
            paramVer.Check_Str_MaxLength(nameof(title), title, 500);
            paramVer.Check_Str_MaxLength(nameof(inDesc), inDesc, 500);
            paramVer.Check_Int_MinNumbers(nameof(numKeeping), numKeeping, 1);
            paramVer.Check_List_HasItems(nameof(akItems), akItems);

            var xDoc = new XDocument(_xdeclaration);
            var invNode = new XElement("Inventory");
            xDoc.Add(invNode);
            // The store kind is written by its enum member name.
            invNode.Add(new XElement("StoreAttribute", storeKind));
            invNode.Add(new XElement("Title", title));
            invNode.Add(new XElement("InDescription", inDesc));
            invNode.Add(new XElement("Index", index));
            invNode.Add(new XElement("FundNumber", fundNumber));
            invNode.Add(new XElement("NumberKeeping", numKeeping));

            var inv = new XElement("ListItems");
            invNode.Add(inv);

            // Each ArchiveKeepingItem contributes only its Document and Hash strings. No sorting
            // or deduplication is done, so a duplicate item appears twice.
            foreach (var item in akItems)
            {
                var akRoot = new XElement("ArchiveKeeping");
                inv.Add(akRoot);
                akRoot.Add(new XElement("Document", item.Document));
                akRoot.Add(new XElement("Hash", item.Hash));
            }

            return xDoc;
        }
    }



}
