/*
 * Maps one signature row of a document file to DOC_FILES_EDS: two required integer ids, an
 * optional creation time and a free-text signature kind.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELVILIA.AIS.Database;

namespace MELVILIA.AIS.Database
{
    [Table("DOC_FILES_EDS")]
    public class DOC_FILE_EDS : BaseAuditableEntityLevel1
    {
        [Required]
        public int FileIsn { get; set; }

        [Required]
        public int FileEdsIsn { get; set; }

        public DateTime? CreateTs { get; set; }

        public string SignKind { get; set; }
    }
}
