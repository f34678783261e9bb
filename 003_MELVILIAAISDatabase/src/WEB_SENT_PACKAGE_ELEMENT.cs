/*
 * Maps one element of a sent package, with its required position NumberInPackage and a reference
 * back to the owning WEB_SENT_PACKAGE.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("WEB_SENT_PACKAGES_ELEMENTS")]
    public class WEB_SENT_PACKAGE_ELEMENT : BaseAuditableEntityLevel1
    {
        public virtual WEB_SENT_PACKAGE SentPackage { get; set; }
        [Required]
        public int NumberInPackage { get; set; }

        /// <summary>
        /// Four optional XML item references; nothing here limits how many of them are set.
        /// </summary>
        public virtual PSO_XML_ITEM XmlPSO { get; set; }
        public virtual DELO_XML_ITEM XmlDelo { get; set; }
        public virtual INNINV_XML_ITEM XmlInnInv { get; set; }
        public virtual DOC_XML_ITEM XmlDoc { get; set; }
    }
}
