/*
 * XmlSerializer root element "Root", carrying a Type string and DOC_CLASS_CL_ITEM entries as
 * Record elements inside a Data element.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace MELVILIA.AIS.Database
{
    [XmlRoot("Root")]
    [Serializable]
    public class DocClassSer
    {
        public string Type { get; set; }

        [XmlArray("Data")]
        [XmlArrayItem("Record")]
        public DOC_CLASS_CL_ITEM[] Dic { get; set; }
    }
}
