/*
 * Builds the XML packets for archive cases, electronic objects, inventories and inner inventories,
 * and checks element names, date formats, ordering and which elements are left out. It also covers
 * turning objects and documents into UTF-8 text or base64 and validating files against an XSD,
 * with and without a target namespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SolteTia.Enums;
using SolteTia.XPackets;
using Xunit;

namespace BackEnd.Tests
{
    public class XPacketsTests
    {
        [Fact]
        public void ArchiveKeeping_WritesCaseAndDropsStorageTimeWhenPermanent()
        {
            // The storage period and comment are passed, but with the Permanent kind neither
            // element may appear.
            var xdoc = new ArchiveKeeping_XmlDoc().Create(3, "01-05", "Приказы", new DateTime(2020, 1, 10), new DateTime(2020, 12, 28),
                12, 4096, null, StoreAttributeKind.Permanent, 10, "01-05/2020", "Ф-7", true, null, "ст. 19",
                new DateTime(2020, 1, 1), new DateTime(2020, 12, 31), 20, "ОК", 12, "Описание", null);

            var root = xdoc.Root;
            Assert.Equal("ArchiveKeeping", root.Name.LocalName);
            // Dates in this packet are written as yyyy-MM-dd.
            Assert.Equal("2020-01-10", root.Element("BeginAkDocsTs").Value);
            Assert.Equal("Permanent", root.Element("StoreAttribute").Value);
            Assert.Null(root.Element("StorageTime"));
            Assert.Null(root.Element("StorageComment"));
            Assert.Equal("рус", root.Element("Languages").Element("Language").Value);
        }

        [Fact]
        public void ElectronicObject_ListsItsFiles()
        {
            var files = new List<ElectronicObjectFile>
            {
                new ElectronicObjectFile { FileName = "a.pdf", Volume = 10, HashCode = "H1", CreateTs = new DateTime(2021, 3, 4, 5, 6, 7) },
                new ElectronicObjectFile { FileName = "a.sig", Volume = 2, HashCode = "H2", CreateTs = new DateTime(2021, 3, 4), Encoding = "base64" }
            };
            var xdoc = new ElectronicObject_XmlDoc().Create("01-05/2020", 1, "ID-1", "Письмо", "О поставке", "Иванов", "12",
                new List<string> { "рус", "бел" }, true, false, "поставка", "001", null, new DateTime(2021, 3, 4), new DateTime(2021, 3, 5), files);

            var root = xdoc.Root;
            // FileCount is the number of files passed, and the File elements keep the list order.
            Assert.Equal("2", root.Element("FileCount").Value);
            Assert.Equal(new[] { "a.pdf", "a.sig" }, root.Element("FileList").Elements("File").Select(f => f.Element("Name").Value));
            // File creation times carry the time of day as yyyy-MM-dd HH:mm:ss.
            Assert.Equal("2021-03-04 05:06:07", root.Element("FileList").Element("File").Element("CreateTs").Value);
            Assert.Equal(2, root.Element("Languages").Elements().Count());
        }

        [Fact]
        public void Inventory_HoldsDocumentsWithHashes()
        {
            var xdoc = new XDocForInventory().Create(StoreAttributeKind.Normal, "Опись", "Описание", "7", "Ф-1", 2,
                new List<ArchiveKeepingItem> { new ArchiveKeepingItem("PGRvYy8+", "AB12") });

            // The store kind is written by its enum name.
            Assert.Equal("Normal", xdoc.Root.Element("StoreAttribute").Value);
            var item = xdoc.Root.Element("ListItems").Element("ArchiveKeeping");
            // The document and hash strings are copied as given, without decoding.
            Assert.Equal("PGRvYy8+", item.Element("Document").Value);
            Assert.Equal("AB12", item.Element("Hash").Value);
        }

        [Fact]
        public void InnerInventory_OrdersDocumentsByNumber()
        {
            var items = new List<ElectronicDocument_Element>
            {
                new ElectronicDocument_Element(2, new DateTime(2022, 2, 2), "Второй", 1, 100, null, "P1", "H2", "M2", "прим."),
                new ElectronicDocument_Element(1, new DateTime(2022, 1, 1, 8, 30, 0), "Первый", 2, 200, "F0", null, "H1", "M1", null)
            };
            // Items are passed as numbers 2 then 1; the output must list them as 1 then 2.
            var xdoc = new XDocForInnerInventory().Create(2, 3, 300, items);

            var docs = xdoc.Root.Element("ListElectronicDocuments").Elements("ElectronicDocument").ToList();
            Assert.Equal(new[] { "1", "2" }, docs.Select(d => d.Element("NumEDinArch").Value));
            Assert.Equal("2022-01-01 08:30:00", docs[0].Element("CreateTs").Value);
            // A null previous hash leaves out PrevEDHash, while "P1" on the second document is
            // written.
            Assert.Null(docs[0].Element("PrevEDHash"));
            Assert.Equal("P1", docs[1].Element("PrevEDHash").Value);
        }

        [Fact]
        public void XmlToStrConverter_SerializesWithUtf8Declaration()
        {
            // The declaration must say utf-8, and Cyrillic text must appear unescaped.
            var text = XmlToStrConverter.ConvertXmlToString(new ElectronicObjectFile { FileName = "файл.pdf", Volume = 5 });
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", text);
            Assert.Contains("<FileName>файл.pdf</FileName>", text);

            var path = Path.GetTempFileName();
            var xdoc = new XDocForInventory().Create(StoreAttributeKind.Normal, "T", "D", null, null, 1,
                new List<ArchiveKeepingItem> { new ArchiveKeepingItem("d", "h") });
            // Writes the document to the temporary file and returns base64 whose decoded UTF-8
            // text holds the XML.
            var base64 = XmlToStrConverter.XDocToBase64(path, xdoc);
            Assert.Contains("<Title>T</Title>", Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
        }

        [Fact]
        public void XsdValidator_AcceptsValidAndReportsInvalidXml()
        {
            var dir = Path.Combine(Path.GetTempPath(), "backend-xsd");
            Directory.CreateDirectory(dir);
            var xsd = Path.Combine(dir, "inv.xsd");
            // A schema with one root element whose Count child must be an xs:int.
            File.WriteAllText(xsd, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Inv\"><xs:complexType><xs:sequence>"
                + "<xs:element name=\"Count\" type=\"xs:int\"/></xs:sequence></xs:complexType></xs:element></xs:schema>");
            var good = Path.Combine(dir, "good.xml");
            var bad = Path.Combine(dir, "bad.xml");
            File.WriteAllText(good, "<Inv><Count>5</Count></Inv>");
            File.WriteAllText(bad, "<Inv><Count>пять</Count></Inv>");

            Assert.True(XsdValidator.IsXmlValidated(good, xsd, out var noError));
            // A valid file gives true and an empty error string; an invalid one gives false and a
            // message starting with "Ошибка валидации".
            Assert.Equal(string.Empty, noError);
            Assert.False(XsdValidator.IsXmlValidated(bad, xsd, out var error));
            Assert.StartsWith("Ошибка валидации", error);
            // A schema with a target namespace validates documents in that namespace.
            File.WriteAllText(xsd, File.ReadAllText(xsd).Replace("<xs:schema ", "<xs:schema targetNamespace=\"urn:inv\" elementFormDefault=\"qualified\" "));
            // The document must declare the same namespace as the rewritten schema to be matched.
            File.WriteAllText(good, "<Inv xmlns=\"urn:inv\"><Count>5</Count></Inv>");
            Assert.True(XsdValidator.IsXmlValidated(good, xsd, out _));
        }
    }
}
