namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(registrationOrganizationRequestBody))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getInventoryStatusRequestBody))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(saveInventoryRequestBody))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(innerInventoryRequestBody))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(inventoryTransferCompletedRequestBody))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://archive-integration.example/projets/archive")]
    public abstract partial class abstractRequestBody {
        public wsSystem System { get; set; }
    }
}
