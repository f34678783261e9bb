using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SolteTia.Enums;

namespace MELVILIA.AIS.Database
{
    /// <summary>
    /// One generated XML of a transfer package with a copy of the package data at creation.
    /// </summary>
    [Table("PSO_XML")]
    public class PSO_XML_ITEM : BASE_PSO, INumberIndex
    {

        #region ссылочная часть

        /// <summary>
        /// The XML file itself is required; the docx is optional.
        /// </summary>
        [Required]
        public virtual MELVILIA_FILE MelviliaFile { get; set; }
        public virtual MELVILIA_FILE DocxFile { get; set; }

        #endregion

        #region атрибутивная часть

        /// <summary>
        /// Идентификационный номер (XML) ПСО
        /// </summary>
        [Required]
        public int NumberXmlInPSO { get; set; }

        public Guid? RequestId { get; set; }

        public string AIS_invIndex { get; set; }

        [Required]
        public int Year { get; set; }

        [Required]
        public string NumberIndex { get; set; }

        [Required]
        public int FundNumber { get; set; }

        /// <summary>
        /// Каждый ПСО создаёт свою описи зав.номерами начиная с 1.
        /// Фактически это номер ПСО Xml
        /// </summary>
        [Required]
        public int NumberKeeping { get; set; }

        /// <summary>
        /// Название описи
        /// </summary>
        [Required]
        [StringLength(500)]
        public string Title { get; set; }

        [Required]
        public StoreAttributeKind StoreAttribute { get; set; }

        /// <summary>
        /// Описание в количественном выражении + период дел
        /// </summary>
        [StringLength(500)]
        public string InDescription { get; set; }

        /// <summary>
        /// Номер начального дела в описи в созданной ПСО
        /// </summary>
        [Required]
        public int BeginDeloNumber { get; set; }

        /// <summary>
        /// Номер последнего дела в описи в созданной ПСО
        /// </summary>
        [Required]
        public int EndDeloNumber { get; set; }

        /// <summary>
        /// Статус ПСО Xml
        /// </summary>
        [Required]
        public PsoStatusKind Status { get; set; }

        /// <summary>
        /// Дата статуса пакета
        /// </summary>
        [Required]
        public DateTime StatusDate { get; set; }

        /// <summary>
        /// Флаг удаления описи. Если флаг установлен, то опись не отображается 
        /// в пользовательском режиме, в том числе и объекты описи.
        /// </summary>
        [Required]
        public bool IsDeleted { get; set; }

        [Required]
        public bool Add_size { get; set; }


        public string SostavilFIO { get; set; }
        public string SostavilPos { get; set; }
        public DateTime? SostavilEdsDat { get; set; }
        public string UtverdilFIO { get; set; }
        public string UtverdilPos { get; set; }
        public DateTime? UtverdilEdsDat { get; set; }
        #endregion

        /// <summary>
        /// Copies the package data into this XML and sets the first status.
        /// </summary>
        public void FillBy(PSO_LIST_ITEM pso, int fundNumber, int xmlInDeloCounter)
        {
            this.BeginDeloNumber = pso.BeginDeloNumber;
            this.DepDue = pso.DepDue;
            this.DepName = pso.DepName;
            // Throws when the package has no last case number; call CalculateEndNumber first and
            // make sure all cases are numbered.
            this.EndDeloNumber = pso.EndDeloNumber.Value;
            this.FundNumber = fundNumber;
            this.InDescription = pso.InDescription;
            this.NumberIndex = pso.NumberIndex;
            this.NumberKeeping = xmlInDeloCounter;
            // Example: current XML number 2 gives 3; with no current XML it is 1.
            this.NumberXmlInPSO = (pso.ActualXml == null) ? 1 : pso.ActualXml.NumberXmlInPSO + 1;
            // Every new XML starts in status 020 until it is signed.
            this.Status = PsoStatusKind._020_XmlДляПСОПодпЭЦП;
            this.StatusDate = DateTime.Now;
            this.StoreAttribute = pso.StoreAttribute;
            this.Title = pso.Title;
            this.Year = pso.Year;

            this.SostavilFIO = pso.SostavilFIO;
            this.SostavilPos = pso.SostavilPos;
            this.UtverdilFIO = pso.UtverdilFIO;
            this.UtverdilPos = pso.UtverdilPos;

            // данные о согласовании ПСО
            this.EPK = pso.EPK;
            this.EK_Number = pso.EK_Number;
            this.EK_Date = pso.EK_Date;
            this.EK_Department = pso.EK_Department;
            this.Send_FIO = pso.Send_FIO;
            this.Send_Post = pso.Send_Post;
            this.Send_Date = pso.Send_Date;
            this.Accept_FIO = pso.Accept_FIO;
            this.Accept_Post = pso.Accept_Post;
            this.Accept_Date = pso.Accept_Date;
        }

        /// <summary>
        /// Changes only this XML, not the package or its cases.
        /// </summary>
        public void SetStatus(PsoStatusKind status)
        {
            Status = status;
            StatusDate = DateTime.Now;
        }
    }
}
