/*
 * Snapshot of a delo taken when an XML is generated for it, tied to its PSO XML and optionally to
 * a stored file and an inventory XML item. FillBy copies the delo list item's fields into this
 * snapshot and sets the initial status. SetStatus updates the status and its date, and the list
 * item calls it when it passes a status down.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SolteTia.Enums;

namespace MELVILIA.AIS.Database
{
    [Table("DELO_XML_ITEMS")]
    public class DELO_XML_ITEM : BASE_DELO_ITEM, INumberIndex
    {
        public DELO_XML_ITEM()
        {
        }

        public virtual PSO_XML_ITEM PsoXml { get; set; }

        public virtual MELVILIA_FILE AssociatedMelviliaFile { get; set; }

        [Required]
        public int SedIsn { get; set; }

        /// <summary>
        /// FillBy writes the caller's counter here unchanged, so the counter must stay within 1 to
        /// 255 to pass validation.
        /// </summary>
        [Required]
        [Range(1,255)]
        public int NumberXmlInDelo{ get; set; }

        public string AIS_akIndex{ get; set; }

        [Required]
        [StringLength(248)]
        public string DUE{ get; set; }

        [Required]
        public DeloItemStatusKind Status{ get; set; }

        [Required]
        public DateTime StatusDate{ get; set; }

        [Required]
        public int IndexInInventory{ get; set; }

        [Required]
        [StringLength(300)]
        public string NumberIndex{ get; set; }

        [Required]
        [StringLength(500)]
        public string Title{ get; set; }

        [Required]
        public DateTime BeginAkDocsTs{ get; set; }

        [Required]
        public DateTime EndAkDocsTs{ get; set; }

        [Required]
        public int AmountED{ get; set; }

        [Required]
        public long VolumeED{ get; set; }

        [Required]
        public StoreAttributeKind StoreAttribute{ get; set; }

        public int? StorageTime{ get; set; }

        [Required]
        public int FundNumber{ get; set; }

        [Required]
        public bool EPK{ get; set; }

        [StringLength(2000)]
        public string StorageComment{ get; set; }

        [StringLength(2000)]
        public string StorageArticle{ get; set; }

        [Required]
        public DateTime OpenTs{ get; set; }

        [Required]
        public DateTime ClosedTs{ get; set; }

        [Required]
        public int AmountFile{ get; set; }

        [Required]
        [StringLength(50)]
        public string SubdivisionCode{ get; set; }

        [Required]
        public int RkkCount{ get; set; }

        [StringLength(2000)]
        public string Description{ get; set; }

        [StringLength(2000)]
        public string Note{ get; set; }

        [Required]
        public bool IsDeleted{ get; set; }

        /// <summary>
        /// Not virtual, so EF cannot lazy-load it. It has a value only if it is loaded explicitly
        /// or set by code.
        /// </summary>
        public INNINV_XML_ITEM XmlInInv { get; set; }

        /// <summary>
        /// These two restore flags are not mapped, so they live only in memory and are false on
        /// every object loaded from the database.
        /// </summary>
        [NotMapped]
        public bool InInvRestore { get; set; }

        [NotMapped]
        public bool DeloRestore { get; set; }

        /// <summary>
        /// Copies the delo's fields and takes the fund number, XML counter and PSO XML from the
        /// caller. It does not copy AIS_akIndex, the file link or the inventory link, and it does
        /// not change IsDeleted. SedIsn comes from the delo's ISN.
        /// </summary>
        public void FillBy(DELO_LIST_ITEM deloListItem, int fundNumber,
            int xmlInDeloCounter, PSO_XML_ITEM psoXml)
        {
            AmountED = deloListItem.AmountED;
            AmountFile = deloListItem.AmountFile;
            // Missing extreme dates become local now, because here both columns are required while
            // on the delo they are nullable.
            BeginAkDocsTs = deloListItem.BeginAkDocsTs.HasValue 
                ? deloListItem.BeginAkDocsTs.Value 
                : DateTime.Now;
            ClosedTs = deloListItem.ClosedTs;
            Description = deloListItem.Description;
            DUE = deloListItem.DUE;
            EndAkDocsTs = deloListItem.EndAkDocsTs.HasValue 
                ? deloListItem.EndAkDocsTs.Value 
                : DateTime.Now;
            EPK = deloListItem.EPK;
            FundNumber = fundNumber;
            NumberIndex = deloListItem.NumberIndex;
            // Precondition: the delo must already have an inventory index, because .Value on null
            // throws InvalidOperationException.
            IndexInInventory = deloListItem.IndexInInventory.Value;
            Note = deloListItem.Note;
            NumberXmlInDelo = xmlInDeloCounter;
            OpenTs = deloListItem.OpenTs;
            PsoXml = psoXml;
            RkkCount = deloListItem.RkkCount;
            SedIsn = deloListItem.ISN;
            Status = DeloItemStatusKind.ИдетФормXmlДляДела;
            StatusDate = DateTime.Now;
            StorageArticle = deloListItem.StorageArticle;
            StorageComment = deloListItem.StorageComment;
            // With StoreAttribute None the storage time is cleared even if the delo holds one.
            // Otherwise it is copied, including null.
            StorageTime = deloListItem.StoreAttribute == StoreAttributeKind.None 
                ? (int?)null 
                : deloListItem.StorageTime;
            StoreAttribute = deloListItem.StoreAttribute;
            SubdivisionCode = deloListItem.SubdivisionCode;
            Title = deloListItem.Title;
            VolumeED = deloListItem.VolumeED;
        }

        /// <summary>
        /// Unlike the list item's SetStatus, this updates only this object and has no further
        /// propagation.
        /// </summary>
        public void SetStatus(DeloItemStatusKind status)
        {
            Status = status;
            StatusDate = DateTime.Now;
        }
    }
}
