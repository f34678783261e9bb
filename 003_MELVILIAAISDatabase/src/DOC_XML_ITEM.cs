using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    /// <summary>
    /// One electronic document inside an internal inventory, with its files, languages and
    /// metadata.
    /// </summary>
    [Table("DOC_XML_ITEMS")]
    public class DOC_XML_ITEM : BaseAuditableEntityLevel1
    {
        #region ссылочная часть
        /// <summary>
        /// The language and file lists start empty so items can be added without a null check.
        /// </summary>
        public DOC_XML_ITEM()
        {
            DocLang = new List<DOC_LANGUAGE>();
            DocFiles = new List<DOC_FILE>();
        }

        /// <summary>
        /// Inventory this document belongs to.
        /// </summary>
        public virtual INNINV_XML_ITEM LinkedInnInvXml { get; set; }

        public virtual List<DOC_FILE> DocFiles { get; set; }

        /// <summary>
        /// File generated from this document.
        /// </summary>
        public virtual MELVILIA_FILE GeneratedMelviliaFile { get; set; }

        public virtual List<DOC_LANGUAGE> DocLang { get; set; }
        #endregion

        #region Атрибутивная часть

        [Required]
        public int SedIsn { get; set; }

        /// <summary>
        /// Значение номера в описи
        /// </summary>
        [Required]
        public int NumberInKeeping { get; set; }

        /// <summary>
        /// Условный код учреждения, синонима, или иное - в зависимости от ФИКС_ОПИСи
        /// </summary>
        [Required]
        [StringLength(300)]
        public string IdentificationCode { get; set; }

        /// <summary>
        /// Оригинал или копия
        /// </summary>
        [Required]
        public int DocKind { get; set; }

        /// <summary>
        /// Заголовок - для ЭД
        /// </summary>
        [Required]
        [StringLength(1500)]
        public string Title { get; set; }

        [StringLength(300)]
        public string OwnerName { get; set; }

        /// <summary>
        /// Not virtual, so it is not loaded lazily and must be included in the query when needed.
        /// </summary>
        public DOC_CLASS_CL_ITEM ClassDoc { get; set; }

        /// <summary>
        /// Признак необходимости согласования, только для ЭД
        /// </summary>
        [Required]
        public bool NeedSanction { get; set; }

        /// <summary>
        /// Ключевые слова
        /// </summary>
        [StringLength(2000)]
        public string Keywords { get; set; }

        /// <summary>
        /// Вид документа 
        /// </summary>
        public DOC_TYPE_CL_ITEM ObjectType { get; set;}

        [StringLength(2000)]
        public string Note { get; set; }

        /// <summary>
        /// Дата документа
        /// </summary>
        [Required]
        public DateTime CreateTs { get; set; }

        /// <summary>
        /// Дата утверждения оригинала документа в источнике
        /// </summary>
        [Required]
        public DateTime SourceApproveTs { get; set; }

        /// <summary>
        /// Количество файлов в документе
        /// </summary>
        [Required]
        [Range(1, 255)]
        public int FileCount { get; set; }

        /// <summary>
        /// Hash от атрибутивной информации ЭД
        /// </summary>
        [Required]
        public string HashEDMetadata { get; set; }

        /// <summary>
        /// Hash от файлов, формирующих ЭД
        /// </summary>
        [Required]
        public string HashED { get; set; }

        /// <summary>
        /// Суммарный размер (объем) файлов, формирующих документ
        /// </summary>
        [Required]
        public long VolumeFileDocument { get; set; }

        /// <summary>
        /// Примечание
        /// </summary>
        [StringLength(2000)]
        public string NoteED { get; set; }

        /// <summary>
        /// Эл. Индекс_электронного_документа
        /// </summary>
        public string EoIndexDoc { get; set; }
        #endregion

        /// <summary>
        /// Defaults to false for new records.
        /// </summary>
        [Required]
        public bool HasRkk { get; set; } = false;

        /// <summary>
        /// Кол-во документов
        /// </summary>
        public string FilesCountString
        {
            // Example: three document files and two other files give "3(+2 ЭЦП)"; with no other
            // files just "3".
            get
            {
                int _countMainFile = 0;
                int _countChildFile = 0;

                foreach (var _item in this.DocFiles)
                {
                    if (_item.FileKind == DocFileKind.Файл_Документа)
                        _countMainFile++;
                    else _countChildFile++;
                }

                if (_countChildFile > 0)
                    return string.Format("{0}(+{1} ЭЦП)", _countMainFile, _countChildFile);
                else return _countMainFile.ToString();
            }
        }
    }
}
