// Stands in for the state archive behind the integration web service: checks each package it gets,
// keeps the inventories it accepted and computes the answer ("000" when accepted, another code and
// a text when not) from the package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using MELVILIA.AIS.WebService.IntegraService;

namespace IntegrationService
{
    public sealed class Archive
    {
        private const string Ns = "http://archive-integration.example/projets/archive";
        private const string Accepted = "000";

        private readonly Dictionary<long, inventoryStatus> _inventories = new Dictionary<long, inventoryStatus>();
        private readonly Dictionary<Type, XmlSerializer> _serializers = new Dictionary<Type, XmlSerializer>();
        private long _lastInventoryId;
        private int _lastIndex;
        private XNamespace _bodyNamespace;

        /// <summary>The reply element for the request element of a SOAP body.</summary>
        public string Answer(XElement body)
        {
            _bodyNamespace = body.Name.Namespace;
            switch (body.Name.LocalName)
            {
                case nameof(packageRegSystemRequest):
                    var reg = Read<packageRegSystemRequest>(body);
                    return Write(Reply<packageRegSystemResponse>(reg, Refusal(reg, reg.PackageBody, reg.PackageBody?.OrgInfo?.nameOrg == null ? "OrgInfo" : null)
                        ?? Items(Item(Accepted, "Организация зарегистрирована", reg.PackageBody.System.sysid))));
                case nameof(saveInventoryRequest):
                    var save = Read<saveInventoryRequest>(body);
                    return Write(Reply<saveInventoryResponse>(save, Refusal(save, save.PackageBody, save.PackageBody?.Inventory?.Document == null ? "Inventory" : null)
                        ?? SaveInventory(save.PackageBody.Inventory)));
                case nameof(innerInventoryRequest):
                    var inner = Read<innerInventoryRequest>(body);
                    return Write(Reply<innerInventoryResponse>(inner, Refusal(inner, inner.PackageBody, (inner.PackageBody?.InnerInventories?.Length ?? 0) == 0 ? "InnerInventories" : null)
                        ?? inner.PackageBody.InnerInventories.Select((x, i) => Item(Accepted, "Внутренняя опись принята", (i + 1).ToString(), ak: "AK-" + ++_lastIndex)).ToList()));
                case nameof(inventoryTransferCompletedRequest):
                    var done = Read<inventoryTransferCompletedRequest>(body);
                    return Write(Reply<inventoryTransferCompletedResponse>(done, Refusal(done, done.PackageBody, (done.PackageBody?.CompletedInventory?.Length ?? 0) == 0 ? "CompletedInventory" : null)
                        ?? done.PackageBody.CompletedInventory.Select((id, i) => Complete(id, i)).ToList()));
                case nameof(getInventoryStatusRequest):
                    var ask = Read<getInventoryStatusRequest>(body);
                    var status = Reply<getInventoryStatusResponse>(ask, Refusal(ask, ask.PackageBody, ask.PackageBody?.Inventory == null ? "Inventory" : null));
                    if (status.ListInformation == null)
                    {
                        status.Inventory = _inventories.TryGetValue(ask.PackageBody.Inventory.Id, out inventoryStatus held) ? held : null;
                        status.ListInformation = new[] { held != null ? Item(Accepted, "Статус описи", "1", inv: held.InventoryId.ToString())
                            : Item("105", "Опись " + ask.PackageBody.Inventory.Id + " не найдена", "1") };
                    }
                    return Write(status);
                default:
                    return ElectronicObjects(body);
            }
        }

        /// <summary>An inventory is taken when its Document is XML and it has a signature.</summary>
        private List<informationItem> SaveInventory(inventory inventory)
        {
            try
            {
                XDocument.Load(new MemoryStream(inventory.Document));
            }
            catch (XmlException ex)
            {
                return Items(Item("104", "Опись не является XML-документом: " + ex.Message, "1"));
            }
            if ((inventory.Signature?.Length ?? 0) == 0)
                return Items(Item("104", "Опись не подписана", "1"));
            long id = ++_lastInventoryId;
            _inventories[id] = new inventoryStatus { InventoryId = id, Status = "200", Comment = "Опись сформирована, подписал " + inventory.EmployeeSubmittingDocuments?.Name };
            return Items(Item(Accepted, "Опись принята", "1", inv: id.ToString()));
        }

        private informationItem Complete(long id, int index)
        {
            if (!_inventories.TryGetValue(id, out inventoryStatus held))
                return Item("105", "Опись " + id + " не найдена", (index + 1).ToString(), inv: id.ToString());
            held.Status = "220";
            held.Comment = "Передача описи завершена";
            return Item(Accepted, "Передача описи завершена", (index + 1).ToString(), inv: id.ToString());
        }

        /// <summary>
        /// A package of electronic objects (SavePackageEO): one Information element for each
        /// ElectronicObject, in the raw form its sender parses.
        /// </summary>
        private string ElectronicObjects(XElement body)
        {
            string id = body.Descendants().FirstOrDefault(x => x.Name.LocalName == "idpackage")?.Value;
            string date = body.Descendants().FirstOrDefault(x => x.Name.LocalName == "dateoftransmission")?.Value;
            var objects = body.DescendantsAndSelf().Where(x => x.Name.LocalName == "ElectronicObject").ToList();
            List<informationItem> items = Refusal(new packageRegSystemRequest { idpackage = id, dateoftransmission = date },
                new registrationOrganizationRequestBody { System = new wsSystem { sysid = "EO" } }, objects.Count == 0 ? "ElectronicObject" : null);
            var reply = new XElement(XName.Get("packageEOResponse", Ns), new XElement(XName.Get("idpackage", Ns), Guid.NewGuid().ToString().ToUpper()),
                new XElement(XName.Get("dateoftransmission", Ns), Now()), new XElement(XName.Get("type", Ns), nameof(PackageType.ELECTRONIC_OBJECT)));
            var list = new XElement(XName.Get("ListInformation", Ns));
            reply.Add(list);
            if (items != null)
                list.Add(new XElement(XName.Get("Information", Ns), new XAttribute("errorcode", items[0].errorcode), new XAttribute("errortext", items[0].errortext)));
            else
                foreach (XElement eo in objects)
                    list.Add(new XElement(XName.Get("Information", Ns), new XAttribute("errorcode", Accepted), new XAttribute("errortext", "Электронный объект принят"),
                        new XAttribute("extIndex", eo.Elements().FirstOrDefault(x => x.Name.LocalName == "NumberInKeeping")?.Value ?? ""),
                        new XAttribute("akIndex", eo.Elements().FirstOrDefault(x => x.Name.LocalName == "AkIndexSED")?.Value ?? ""),
                        new XAttribute("eoIndex", "EO-" + ++_lastIndex)));
            return reply.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Null when the package is whole; otherwise the one item that says why it is refused.</summary>
        private static List<informationItem> Refusal(abstractPackageRequest request, abstractRequestBody body, string missingPart)
        {
            if (!Guid.TryParse(request.idpackage, out _))
                return Items(Item("101", "Неверный идентификатор пакета: " + request.idpackage, null));
            if (!DateTime.TryParse(request.dateoftransmission, out _))
                return Items(Item("102", "Неверная дата передачи: " + request.dateoftransmission, null));
            if (string.IsNullOrEmpty(body?.System?.sysid))
                return Items(Item("103", "Нет сведений о системе-отправителе", null));
            if (missingPart != null)
                return Items(Item("103", "В пакете нет обязательной части " + missingPart, null));
            return null;
        }

        private static T Reply<T>(abstractPackageRequest request, List<informationItem> items) where T : abstractPackageResponse, new()
        {
            return new T { idpackage = Guid.NewGuid().ToString().ToUpper(), dateoftransmission = Now(), type = request.type.ToString(), ListInformation = items?.ToArray() };
        }

        private static informationItem Item(string code, string text, string ext, string inv = null, string ak = null)
        {
            return new informationItem { errorcode = code, errortext = text, extIndex = ext, invIndex = inv, akIndex = ak };
        }

        private static List<informationItem> Items(informationItem item) => new List<informationItem> { item };

        private static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        private XmlSerializer Serializer(Type type)
        {
            if (!_serializers.TryGetValue(type, out XmlSerializer serializer))
                _serializers[type] = serializer = new XmlSerializer(type, new XmlRootAttribute(type.Name) { Namespace = Ns });
            return serializer;
        }

        private T Read<T>(XElement element)
        {
            // Mono's client writes the body element without the namespace its members carry.
            element = new XElement(XName.Get(element.Name.LocalName, Ns), element.Attributes(), element.Nodes());
            using (XmlReader reader = XmlReader.Create(new StringReader(element.ToString())))
                return (T)Serializer(typeof(T)).Deserialize(reader);
        }

        private string Write(object value)
        {
            var document = new XDocument();
            using (XmlWriter writer = document.CreateWriter())
                Serializer(value.GetType()).Serialize(writer, value);
            // The reply element takes the namespace the request element came in (none from Mono's client).
            var root = new XElement(_bodyNamespace + document.Root.Name.LocalName, document.Root.Attributes().Where(a => !a.IsNamespaceDeclaration), document.Root.Nodes());
            return root.ToString(SaveOptions.DisableFormatting);
        }
    }
}
