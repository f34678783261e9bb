/*
 * Builds the XML document for one archive keeping unit from a flat argument list. Create first
 * runs the length and minimum checks through a ParamVerifier, which only warns, so building goes
 * on even when a value is out of range. It then appends child elements under an ArchiveKeeping
 * root in a fixed order. Dates are cut to the date-only format, and languages are added by the
 * shared base helper. Plain strings that are null become empty elements. The comment, article,
 * description and note elements, and StorageTime, are left out entirely when they carry no value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SolteTia.Enums;

namespace SolteTia.XPackets
{
    public sealed class ArchiveKeeping_XmlDoc : BaseXmlDocument
    {
        public XDocument Create(
                            int indexInInventory,
                            string index,
                            string title,
                            DateTime beginAkDocsTs,
                            DateTime endAkDocsTs,
                            int amountED,
                            long volumeED,
                            List<string> languages,
                            StoreAttributeKind storeKind,
                            int? storageTime,
                            string indexSED,
                            string fundNumber,
                            bool epk,
                            string sComment,
                            string sArticle,
                            DateTime openTs,
                            DateTime closeTs,
                            int amountFile,
                            string subDivCode,
                            int rkkCount,
                            string description,
                            string note)
        {
            var paramVer = new ParamVerifier("ArchiveKeeping_XmlDoc");

            paramVer.Check_Str_MaxLength(nameof(index), index, 300);
            paramVer.Check_Str_MaxLength(nameof(title), title, 500);
            // amountED must be at least 1; volumeED, amountFile, rkkCount and fundNumber get no
            // check here.
            paramVer.Check_Int_MinValue(nameof(amountED), amountED, 1);
            paramVer.Check_Str_MaxLength(nameof(indexSED), indexSED, 300);
            paramVer.Check_Str_MaxLength(nameof(sComment), sComment, 2000);
            paramVer.Check_Str_MaxLength(nameof(sArticle), sArticle, 2000);
            paramVer.Check_Str_MaxLength(nameof(subDivCode), subDivCode, 50);
            paramVer.Check_Str_MaxLength(nameof(description), description, 2000);
            paramVer.Check_Str_MaxLength(nameof(note), note, 2000);

            XDocument xdoc = new XDocument(_xdeclaration);
            var keepingNode = new XElement("ArchiveKeeping");
            xdoc.Add(keepingNode);

            keepingNode.Add(new XElement("IndexInInventory", indexInInventory));
            keepingNode.Add(new XElement("Index", index));
            keepingNode.Add(new XElement("Title", title));

            // Only the date part is kept: a value with a time of day loses the time and is written
            // as year-month-day.
            keepingNode.Add(new XElement("BeginAkDocsTs", beginAkDocsTs.ToString(FORMAT_DATE_ONLY)));
            keepingNode.Add(new XElement("EndAkDocsTs", endAkDocsTs.ToString(FORMAT_DATE_ONLY)));

            keepingNode.Add(new XElement("AmountED", amountED));
            keepingNode.Add(new XElement("VolumeED", volumeED));

            base.FillXElementByLanguages(keepingNode, languages);

            // The enum is written by its member name, since XElement turns this kind of non-string
            // content into text with ToString.
            keepingNode.Add(new XElement("StoreAttribute", storeKind));

            // A permanent store kind discards any storage time the caller passed, so StorageTime
            // appears only for non-permanent kinds that supply a value.
            if (storeKind == StoreAttributeKind.Permanent)
                storageTime = null;

            if (storageTime != null)
                keepingNode.Add(new XElement("StorageTime", storageTime.Value));

            keepingNode.Add(new XElement("IndexSED", indexSED));
            keepingNode.Add(new XElement("FundNumber", fundNumber));
            // The boolean is written as lowercase true or false.
            keepingNode.Add(new XElement("EPK", epk));

            // Null or empty optional text leaves its element out altogether, unlike Index or
            // IndexSED above, which become empty elements when null.
            if (!string.IsNullOrEmpty(sComment))
                keepingNode.Add(new XElement("StorageComment", sComment));

            if (!string.IsNullOrEmpty(sArticle))
                keepingNode.Add(new XElement("StorageArticle", sArticle));

            keepingNode.Add(new XElement("OpenTs", openTs.ToString(FORMAT_DATE_ONLY)));
            keepingNode.Add(new XElement("ClosedTs", closeTs.ToString(FORMAT_DATE_ONLY)));

            keepingNode.Add(new XElement("AmountFile", amountFile));
            keepingNode.Add(new XElement("SubdivisionCode", subDivCode));
            keepingNode.Add(new XElement("RkkCount", rkkCount));

            if (!string.IsNullOrEmpty(description))
                keepingNode.Add(new XElement("Description", description));

            if (!string.IsNullOrEmpty(note))
                keepingNode.Add(new XElement("Note", note));

            return xdoc;
        }
    }
}
