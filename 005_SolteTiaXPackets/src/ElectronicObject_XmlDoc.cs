/*
 * Builds the XML document for one electronic object together with its list of files. Create checks
 * the arguments through a ParamVerifier, which warns without stopping, then appends elements under
 * an ElectronicObject root in a fixed order. Class and object type are optional codes; they are
 * checked only when given and written only when non-empty, like the note. Timestamps use the
 * date-and-time format. A FileCount element and a FileList with one File entry per
 * ElectronicObjectFile, in the caller's order, close the document.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SolteTia.Enums;
using System;
using SolteTia.CommonUI;

namespace SolteTia.XPackets
{
    public sealed class ElectronicObject_XmlDoc : BaseXmlDocument
    {
        /// <param name="createTs">Дата и время создания ЭО</param>
        /// <param name="sourceApproveTs">Дата и время подтверждения оригинала ЭО организацией</param>
        public XDocument Create(
                            string akIndexSED,
                            uint numberInKeeping,
                            string identificationCode,
                            string title,
                            string heading,
                            string ownerName,
                            string classDoc,
                            List<string> languages,
                            bool hasRkk,
                            bool needSanction,
                            string keywords,
                            string objectType,
                            string note,
                            DateTime createTs,
                            DateTime sourceApproveTs,
                            List<ElectronicObjectFile> files)
        {
            var paramVer = new ParamVerifier("ElectronicObject_XmlDoc");
            // akIndexSED is the only string here with a lower bound: its length must fall between
            // 1 and 300.
            paramVer.Check_Str_RangeLength(nameof(akIndexSED), akIndexSED, 1, 300);
            // numberInKeeping is a uint, so it binds to the long overload of Check_Int_MinValue by
            // implicit widening.
            paramVer.Check_Int_MinValue(nameof(numberInKeeping), numberInKeeping, 1);
            paramVer.Check_Str_MaxLength(nameof(identificationCode), identificationCode, 300);
            paramVer.Check_Str_MaxLength(nameof(title), title, 1500);
            paramVer.Check_Str_MaxLength(nameof(heading), heading, 1500);
            paramVer.Check_Str_MaxLength(nameof(ownerName), ownerName, 300);
            // classDoc is optional; when present it must be at most four characters, all digits 0
            // to 9.
            if (classDoc != null)
            {
                paramVer.Check_Str_MaxLength(nameof(classDoc), classDoc, 4);
                paramVer.Check_Str_IsNumeric(nameof(classDoc), classDoc);
            }
            // Only an empty list warns. A null list passes silently here and then falls back to
            // the default language in FillXElementByLanguages.
            paramVer.Check_List_HasItems(nameof(languages), languages);
            paramVer.Check_Str_MaxLength(nameof(keywords), keywords, 2000);
            if (objectType != null)
            {
                // objectType, when present, must be exactly three digits, for example 001.
                paramVer.Check_Str_EqualLength(nameof(objectType), objectType, 3);
                paramVer.Check_Str_IsNumeric(nameof(objectType), objectType);
            }
            paramVer.Check_Str_MaxLength(nameof(note), note, 2000);
            // files must be non-null, since its Count and the loop below dereference it. An empty
            // list only warns and yields FileCount 0 with an empty FileList.
            paramVer.Check_List_HasItems(nameof(files), files);

            XDocument xdoc = new XDocument(_xdeclaration);
            var objectNode = new XElement("ElectronicObject");
            xdoc.Add(objectNode);

            objectNode.Add(new XElement("AkIndexSED", akIndexSED));
            objectNode.Add(new XElement("NumberInKeeping", numberInKeeping));
            objectNode.Add(new XElement("IdentificationCode", identificationCode));
            objectNode.Add(new XElement("Title", title));
            objectNode.Add(new XElement("Heading", heading));
            objectNode.Add(new XElement("OwnerName", ownerName));

            if (!string.IsNullOrEmpty(classDoc))
                objectNode.Add(new XElement("ClassDoc", classDoc));

            base.FillXElementByLanguages(objectNode, languages);

            objectNode.Add(new XElement("HasRkk", hasRkk));
            objectNode.Add(new XElement("NeedSanction", needSanction));
            objectNode.Add(new XElement("Keywords", keywords));

            if (!string.IsNullOrEmpty(objectType))
                objectNode.Add(new XElement("ObjectType", objectType));

            if (!string.IsNullOrEmpty(note))
                objectNode.Add(new XElement("Note", note));

            objectNode.Add(new XElement("CreateTs", createTs.ToString(FORMAT_DATE_AND_TIME)));
            objectNode.Add(new XElement("SourceApproveTs", sourceApproveTs.ToString(FORMAT_DATE_AND_TIME)));

            // List of Files
            objectNode.Add(new XElement("FileCount", files.Count));
            var fileListNode = new XElement("FileList");
            objectNode.Add(fileListNode);

            // Each file becomes one File entry in list order. A file whose Encoding was set to
            // null or empty omits that element; otherwise the constructor default UTF-8 is
            // written.
            foreach (var f in files)
            {
                var fileNode = new XElement("File");
                fileListNode.Add(fileNode);

                fileNode.Add(new XElement("Name", f.FileName));
                fileNode.Add(new XElement("Volume", f.Volume));
                fileNode.Add(new XElement("HashCode", f.HashCode));
                fileNode.Add(new XElement("CreateTs", f.CreateTs.ToString(FORMAT_DATE_AND_TIME)));

                if (!string.IsNullOrEmpty(f.Encoding))
                    fileNode.Add(new XElement("Encoding", f.Encoding));
            }

            return xdoc;
        }
    }
}
