namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(packageRegSystemResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(getInventoryStatusResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(saveInventoryResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(innerInventoryResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(inventoryTransferCompletedResponse))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://archive-integration.example/projets/archive")]
    public abstract partial class abstractPackageResponse {
        public string idpackage { get; set; }
        public string dateoftransmission { get; set; }
        public string type { get; set; }
        [System.Xml.Serialization.XmlArrayItemAttribute("Information", IsNullable = false)]
        public informationItem[] ListInformation { get; set; }
    }
}
