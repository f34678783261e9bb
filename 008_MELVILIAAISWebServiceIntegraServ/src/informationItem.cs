namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://archive-integration.example/projets/archive")]
    public partial class informationItem {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string errorcode { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string errortext { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string extIndex { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string invIndex { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string akIndex { get; set; }
    }
}
