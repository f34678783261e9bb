namespace MELVILIA.AIS.WebService.IntegraService {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://archive-integration.example/projets/archive")]
    public partial class inventory {
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] Document { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] Signature { get; set; }
        public string SignatureTime { get; set; }
        public employeeSubmittingDocuments EmployeeSubmittingDocuments { get; set; }
    }
}
