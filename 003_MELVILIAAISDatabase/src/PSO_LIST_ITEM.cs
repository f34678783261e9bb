/*
 * Maps a PSO list record to PSO_LIST and keeps it in step with its current XML version and its
 * cases. SetActualPsoXml marks earlier ActualXmls entries deleted, adds the new entry, points
 * ActualXml at it and increments PSOCount. SetStatus, UpdateIsProtected and the RequestId setter
 * copy their value from this record to ActualXml. Protection also reaches each case in Delos, and
 * for three statuses so does a matching case status. CalculateEndNumber derives the last case
 * number from Delos.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.ComponentModel.DataAnnotations.Schema;
using SolteTia.Enums;

namespace MELVILIA.AIS.Database
{
    [Table("PSO_LIST")]
    public class PSO_LIST_ITEM : BASE_PSO, INumberIndex
    {
        /// <summary>
        /// Set this only through RequestId, so the copy to ActualXml is not bypassed.
        /// </summary>
        private Guid? _requestId;

        #region ссылочная часть
        public PSO_LIST_ITEM()
        {
            ActualXmls = new List<PSO_XML_ITEM>();
        }

        public virtual List<PSO_XML_ITEM> ActualXmls { get; set; }

        public virtual PSO_XML_ITEM ActualXml { get; set; }

        public Guid? RequestId
        {
            get { return _requestId; }
            set
            {
                _requestId = value;
                // Only a non-null value is copied, so setting null clears this record's id but
                // leaves the XML's id as it was. The copy happens at set time, so an ActualXml
                // assigned later does not receive it.
                if (ActualXml != null && _requestId.HasValue)
                    ActualXml.RequestId = value;
            }
        }

        #endregion

        #region атрибутивный состав
        public int SentProgressValue { get; set; } = 0;
        /// <summary>
        /// A new object reports 0 of 1; a total of 1 keeps a Value/Total ratio from dividing by
        /// zero.
        /// </summary>
        public int SentProgressTotal { get; set; } = 1;

        public string AIS_invIndex { get; set; }

        [Required]
        public int Year { get; set; }

        [Required]
        public string NumberIndex { get; set; }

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
        /// Номер начального дела в описи
        /// </summary>
        [Required]
        public int BeginDeloNumber { get; set; }

        /// <summary>
        /// Номер последнего дела в описи
        /// </summary>
        public int? EndDeloNumber { get; set; }

        /// <summary>
        /// Количество ПСО
        /// </summary>
        [Required]
        public int PSOCount { get; set; }

        [Required]
        public PsoStatusKind Status { get; set; }

        /// <summary>
        /// Дата статуса пакета
        /// </summary>
        [Required]
        public DateTime StatusDate { get; set; }

        /// <summary>
        /// Флаг удаления ПСО. Если флаг установлен, то запись не отображается в пользовательском режиме, в том числе и объекты дела ПСО
        /// </summary>
        [Required]
        public bool IsDeleted { get; set; }


        /// <summary>
        /// PSO_XML_ITEM.FillBy copies these four name and position fields but not the two signature
        /// dates.
        /// </summary>
        public string SostavilFIO { get; set; }
        public string SostavilPos { get; set; }
        public DateTime? SostavilEdsDat { get; set; }
        public string UtverdilFIO { get; set; }
        public string UtverdilPos { get; set; }
        public DateTime? UtverdilEdsDat { get; set; }
        [Required]
        public SentProgressStatusKind SentProgressStatus { get; set; }
        #endregion

        public virtual List<DELO_LIST_ITEM> Delos { get; set; }

        public void SetStatus(PsoStatusKind status)
        {
            Status = status;
            StatusDate = DateTime.Now;

            if (ActualXml != null)
                ActualXml.SetStatus(status);

            // Delos has no initialiser and may be null. In that case this record and ActualXml
            // keep the new status, but no case is touched.
            if (this.Delos == null)
                return;

            foreach (var _delo in this.Delos)
            {
                // Only statuses 210, 220 and 200 map to a case status; any other status leaves the
                // cases unchanged.
                if (status == PsoStatusKind._210_СтатусПСОвАИСОтклонена)
                    _delo.SetStatus(DeloItemStatusKind.СтатусДела_вАИС_Отклонено, true);
                if (status == PsoStatusKind._220_СтатусПСОвАИСПринята)
                    _delo.SetStatus(DeloItemStatusKind.СтатусДела_вАИС_Принято, true);
                if (status == PsoStatusKind._200_СтатусПСОвАИССформирована)
                    _delo.SetStatus(DeloItemStatusKind.СтатусДела_вАИС_Сформировано, true);
            }
        }

        public void CalculateEndNumber()
        {
            // Any case without IndexInInventory makes the result null. With 3, 7 and 5 the result
            // is 7, and with no cases Max over an empty sequence of nullables gives null. Delos
            // itself must not be null here.
            Int32?[] innerNumbers = Delos.Select(x => x.IndexInInventory).ToArray();
            if (!innerNumbers.Contains(null))
                EndDeloNumber = innerNumbers.Max();
            else EndDeloNumber = null;
        }

        public void SetActualPsoXml(PSO_XML_ITEM xmlItem)
        {
            if (this.ActualXmls != null)
                foreach (var item in this.ActualXmls)
                    item.IsDeleted = true;

            ActualXmls.Add(xmlItem);
            ActualXml = xmlItem;
            // Increments once per call: starting from 0, the third call leaves PSOCount at 3.
            PSOCount += 1;
        }

        public void UpdateIsProtected(SetProtectedKind kind)
        {
            // Only ПередОтправкой and ОписьОтклонена have an effect, turning protection on and off
            // respectively; any other kind does nothing.
            switch (kind)
            {
                case SetProtectedKind.ПередОтправкой:
                    ProcessIsProtected(true);
                    break;

                case SetProtectedKind.ОписьОтклонена:
                    ProcessIsProtected(false);
                    break;
            }
        }

        private void ProcessIsProtected(bool state)
        {
            // Sets the flag on this record, on ActualXml, on each case and on each case's DeloXml.
            // Older versions in ActualXmls keep their flag.
            this.IsProtected = state;
            if (this.ActualXml != null)
            {
                this.ActualXml.IsProtected = state;
            }
            if (this.Delos != null)
            {
                foreach (var item in this.Delos)
                {
                    item.IsProtected = state;
                    if (item.DeloXml != null)
                        item.DeloXml.IsProtected = state;
                }
            }
        }

        public void AppendNote(string newNote)
        {
            // A null or empty note is ignored. Otherwise "x" is placed before the existing Note as
            // "<time: x/>" using the current local time, so the newest note comes first.
            if (!string.IsNullOrEmpty(newNote))
                this.Note = String.Format("<{0}: {1}/>", DateTime.Now, newNote) + this.Note;
        }
    }
}
