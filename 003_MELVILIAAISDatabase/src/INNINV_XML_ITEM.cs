using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    /// <summary>
    /// Internal inventory of one archive case, with its documents, the XML and the docx report.
    /// </summary>
    [Table("INNINV_XML_ITEMS")]
    public class INNINV_XML_ITEM : BaseAuditableEntityLevel2, IProtected
    {
        #region ссылочная часть
        public virtual List<DOC_XML_ITEM> DocXmls { get; set; }

        public virtual MELVILIA_FILE GeneratedMelviliaFile { get; set; }

        /// <summary>
        /// Foreign key of the case; paired with the navigation property below.
        /// </summary>
        public int DELO_LIST_ITEMID { get; set; }
        public DELO_LIST_ITEM DELO_LIST_ITEM { get; set; }

        public virtual MELVILIA_FILE DocxReport { get; set; }

        /// <summary>
        /// Builds the report file name from the case index, the opening and closing years and the
        /// place in the case.
        /// </summary>
        public string GetReportFileName()
        {
            // The case must be loaded, otherwise the name cannot be built.
            if (DELO_LIST_ITEM == null)
                throw new Exception("Объект дела отсутствует.");

            // Example: index 01-05, 2019 to 2021, place 3 gives "Вн_опись [01-05] за [2019-2021]
            // [3].docx".
            return string.Format("Вн_опись [{0}] за [{1:yyyy}-{2:yyyy}] [{3}].docx",
                DELO_LIST_ITEM.NumberIndex,
                DELO_LIST_ITEM.OpenTs,
                DELO_LIST_ITEM.ClosedTs,
                this.IndexInDelo);
        }
        #endregion

        #region атрибутивная часть

        /// <summary>
        /// ИСН архивного дела (документа)
        /// </summary>
        public int IsnDeloSed { get; set; }

        /// <summary>
        /// ИД описи
        /// </summary>
        public int IdXmlDelo { get; set; }

        /// <summary>
        /// Порядковый номер в описи
        /// </summary>
        public int IndexInDelo { get; set; }

        /// <summary>
        /// Количество входящих в дело ЭД
        /// </summary>
        public int CountDoc { get; set; }

        /// <summary>
        /// Общее кол-во файлов в деле
        /// </summary>
        public int CountFile { get; set; }

        /// <summary>
        /// Объём всех файлов в деле (не путать с BaseMELVILIAEntity.FileSize - оно размер этого XML)
        /// </summary>
        public long CountVolumeDoc { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Set while the inventory may not be edited.
        /// </summary>
        [Required]
        public bool IsProtected { get; set; }

        /// <summary>
        /// Дата начала регистрации ЭД
        /// </summary>
        public DateTime BeginAkDocsTs { get; set; }

        /// <summary>
        /// Дата окончания регистрации ЭД
        /// </summary>
        public DateTime EndAkDocsTs { get; set; }

        /// <summary>
        /// ФИО составителя
        /// </summary>
        public string CreatorFio { get; set; }

        /// <summary>
        /// Должность составителя
        /// </summary>
        public string CreatorPos { get; set; }


        /// <summary>
        /// Дата подписания
        /// </summary>
        public DateTime? SignDate { get; set; }
        #endregion
    }
}
