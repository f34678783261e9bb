namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(packageRegSystemRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getInventoryStatusRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(saveInventoryRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(innerInventoryRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(inventoryTransferCompletedRequest))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://archive-integration.example/projets/archive")]
    public abstract partial class abstractPackageRequest {
        public string idpackage { get; set; }
        public string dateoftransmission { get; set; }
        public PackageType type { get; set; }
        public string entry { get; set; }
    }
}
