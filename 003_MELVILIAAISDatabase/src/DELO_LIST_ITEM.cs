/*
 * Maps one delo (file case) in the DELO_LIST table. It keeps the history of its generated delo XML
 * items plus a pointer to the current one, the inventory XML items linked back to it, and an
 * explicit foreign key to the actual inventory XML. SetActualDeloXml appends an XML item and makes
 * it current. SetStatus stamps the status date and can push the same status down to the current
 * XML item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using SolteTia.Enums;

namespace MELVILIA.AIS.Database
{
    [Table("DELO_LIST")]
    public class DELO_LIST_ITEM : BASE_DELO_ITEM, INumberIndex
    {
        /// <summary>
        /// Creates both collections up front, so SetActualDeloXml and callers can add items to a
        /// new object without null checks.
        /// </summary>
        public DELO_LIST_ITEM()
        {
            DeloXmls = new List<DELO_XML_ITEM>();
            LinkedInnInvXml = new List<INNINV_XML_ITEM>();
        }

        public virtual List<DELO_XML_ITEM> DeloXmls { get; set; }

        public virtual DELO_XML_ITEM DeloXml { get; set; }

        public virtual PSO_LIST_ITEM Pso { get; set; }

        /// <summary>
        /// Pairs this collection with the navigation named DELO_LIST_ITEM on INNINV_XML_ITEM, so EF
        /// treats the two as one relationship rather than two.
        /// </summary>
        [InverseProperty("DELO_LIST_ITEM")]
        public virtual List<INNINV_XML_ITEM> LinkedInnInvXml { get; set; }

        /// <summary>
        /// Has only a getter, so EF does not map it. It returns the non-deleted linked item with
        /// the latest CREATE_DATE, or null if none exist or the list is null. OrderBy is stable, so
        /// among equal dates the one later in list order wins.
        /// </summary>
        public INNINV_XML_ITEM CurrentActualXml
        {
            get => LinkedInnInvXml?.Where(x => !x.IsDeleted).OrderBy(x => x.CREATE_DATE).LastOrDefault();
        }

        // Порядковый номер дела в деле фонда
        [Required]
        public int ISN { get; set; }

        // Обозначение
        [Required]
        [StringLength(248)]
        public string DUE { get; set; }

        // Статус объекта формирования
        [Required]
        public DeloItemStatusKind Status { get; set; }

        // дата присвоения статуса (DateTime)
        [Required]
        public DateTime StatusDate { get; set; }

        // "Имя тома"
        public string AIS_akIndex { get; set; }

        public int? IndexInInventory { get; set; }

        // "Номер в наименвании тома"
        [Required]
        [StringLength(300)]
        public string NumberIndex { get; set; }

        // "Заголовок тома"
        [Required]
        [StringLength(500)]
        public string Title { get; set; }

        // "Крайние даты"
        public DateTime? BeginAkDocsTs { get; set; }
        public DateTime? EndAkDocsTs { get; set; }

        // "Количество ЭД"
        [Required]
        public int AmountED { get; set; }

        // "Объем ЭД"
        [Required]
        public long VolumeED { get; set; }

        // "Режим доступа"
        [Required]
        public StoreAttributeKind StoreAttribute { get; set; }

        // "Срок хранения"
        [Range(0,100)]
        public int? StorageTime { get; set; }

        // "ЭПК"
        [Required]
        public bool EPK { get; set; }

        // "Заметки"
        [StringLength(2000)]
        public string StorageComment { get; set; }

        // "Статья ОПД"
        [StringLength(2000)]
        public string StorageArticle { get; set; }

        // "Дата открытия"
        [Required]
        public DateTime OpenTs { get; set; }

        // "Дата закрытия"
        [Required]
        public DateTime ClosedTs { get; set; }

        // "Количество файлов"
        [Required]
        public int AmountFile { get; set; }

        // "Код формирователя"
        [Required]
        [StringLength(50)]
        public string SubdivisionCode { get; set; }

        // "Количество РКК"
        [Required]
        public int RkkCount { get; set; }

        // "Описание"
        [StringLength(2000)]
        public string Description { get; set; }

        // "Примечание"
        [StringLength(2000)]
        public string Note { get; set; }

        [Required]
        public int InInvCount { get; set; }

        [Required]
        public int XmlDeloCount { get; set; }

        [Required]
        public bool IsDeleted { get; set; }

        public string CreatorFio { get; set; }
        public string CreatorPos { get; set; }

        public DateTime? SignDate { get; set; }
        public string Security { get; set; }

        /// <summary>
        /// Ties IDXmlInInv to ActualInnInv. This is stored separately from CurrentActualXml, and
        /// the two can point to different items.
        /// </summary>
        [ForeignKey("ActualInnInv")]
        public int? IDXmlInInv { get; set; }

        public virtual INNINV_XML_ITEM ActualInnInv { get; set; }

        /// <summary>
        /// Order matters only in that both steps run. The item joins the DeloXmls history and also
        /// becomes DeloXml, so SetStatus(…, true) will reach it.
        /// </summary>
        public void SetActualDeloXml(DELO_XML_ITEM xmlItem)
        {
            DeloXmls.Add(xmlItem);
            DeloXml = xmlItem;
        }

        /// <summary>
        /// StatusDate always takes local now. The XML item gets the status only when needUpdateXml
        /// is true and DeloXml is set, and it then stamps its own date.
        /// </summary>
        public void SetStatus(DeloItemStatusKind status, bool needUpdateXml)
        {
            Status = status;
            StatusDate = DateTime.Now;
            if (needUpdateXml)
                DeloXml?.SetStatus(status);
        }
    }
}
