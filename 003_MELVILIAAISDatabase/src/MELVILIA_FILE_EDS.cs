/*
 * Maps one signature of a stored file to MELVILIA_FILES_EDSES: its type, owner, raw signature
 * bytes, date, and the signer's name and position, each marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SolteTia.Enums;

namespace MELVILIA.AIS.Database
{
    [Table("MELVILIA_FILES_EDSES")]
    public class MELVILIA_FILE_EDS : BaseAuditableEntityLevel1
    {
        [Required]
        public EdsTypeKind EdsType { get; set; }

        [Required]
        public string EdsOwner { get; set; }

        [Required]
        public byte[] EdsContent { get; set; }

        [Required]
        public DateTime EdsDate { get; set; }

        [Required]
        public string SignerFIO { get; set; }

        [Required]
        public string SignerPosition { get; set; }
    }
}
