/*
 * Audited base for PSO records that holds department fields, EK fields and matching send and
 * accept groups. Each group has a delo count, post, FIO and nullable date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MELVILIA.AIS.Database
{
    public abstract class BASE_PSO : BaseAuditableEntityLevel2, IProtected
    {
        /// <summary>
        /// Limited to 248 characters, the same limit the delo entities put on their DUE values.
        /// </summary>
        [Required]
        [StringLength(248)]
        public string DepDue { get; set; }

        [Required]
        public string DepName { get; set; }

        public string Note { get; set; }

        public bool EPK { get; set; }

        public string EK_Department { get; set; }

        public DateTime? EK_Date { get; set; }

        public string EK_Number { get; set; }

        public Int32 Send_DeloCount { get; set; }

        public string Send_Post { get; set; }

        public string Send_FIO { get; set; }

        public DateTime? Send_Date { get; set; }

        public Int32 Accept_DeloCount { get; set; }

        public string Accept_Post { get; set; }

        public string Accept_FIO { get; set; }

        public DateTime? Accept_Date { get; set; }

        [Required]
        public bool IsProtected { get; set; }
    }
}
