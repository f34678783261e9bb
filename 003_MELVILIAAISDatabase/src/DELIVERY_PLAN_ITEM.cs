/*
 * One row of a delivery plan. It links a required document XML to a PSO packet id, numbering and
 * file volume, and optionally to the sent package.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("DELIVERY_PLAN_ITEMS")]
    public class DELIVERY_PLAN_ITEM : BaseAuditableEntityLevel2
    {
        [Required]
        public string PacketIdPSO { get; set; }

        [Required]
        public virtual DOC_XML_ITEM DocXml { get; set; }

        [Required]
        public int NumberInKeeping { get; set; } // порядковый номер в совокупности

        [Required]
        public int NumberInPSO { get; set; } // порядковый номер в ПСО

        [Required]
        public long VolumeFileDocument { get; set; } // объём файлов ПД
        
        public virtual WEB_SENT_PACKAGE SentPackage { get; set; }

        /// <summary>
        /// Plain integer ids with no navigation properties, so EF does not enforce them as
        /// relations here.
        /// </summary>
        public int PsoId { get; set; }

        public int DeloId { get; set; }
    }
}
