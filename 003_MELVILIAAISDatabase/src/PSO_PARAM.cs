/*
 * Maps the PSO_PARAMS settings row tied to a UserId: a numbering flag, compiler and approver names
 * and positions, note and document flags, and separate certificate settings for the creator and
 * the approver.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("PSO_PARAMS")]
    public class PSO_PARAM : BaseAuditableEntityLevel2
    {
        [Required]
        public int FlagNumInKeep { get; set; }

        public string SostavilFIO { get; set; }
        public string SostavilPos { get; set; }

        public string UtverdilFIO { get; set; }
        public string UtverdilPos { get; set; }

        [Required]
        public bool FlagCreatorPKC { get; set; }

        [Required]
        public bool FlagNote { get; set; }

        [Required]
        public bool FlagPSODocx { get; set; }

        [Required]
        public int UserId { get; set; }

        public string CreatorCertSerial { get; set; }
        public string SavedCertName { get; set; }

        /// <summary>
        /// Флаг использования ПКС для подписчика ПСО (согласовывающего)
        /// Если включен, то автоматически согласовывющий подпись ставит свою
        /// </summary>
        [Required]
        public bool FlagApprovPKC { get; set; }

        /// <summary>
        /// Certificate serial and name used with FlagApprovPKC, parallel to CreatorCertSerial and
        /// SavedCertName alongside FlagCreatorPKC.
        /// </summary>
        public string ApprovCertSerial { get; set; }
        public string ApprovCertName { get; set; }
    }
}
