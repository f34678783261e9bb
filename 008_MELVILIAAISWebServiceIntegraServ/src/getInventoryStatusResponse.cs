namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://archive-integration.example/projets/archive")]
    public partial class getInventoryStatusResponse : abstractPackageResponse {
        public inventoryStatus Inventory { get; set; }
    }
}
