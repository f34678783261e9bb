/*
 * Maps one file of a document to DOC_FILES with its name, size, hash, creation time, encoding,
 * signature count and kind, and reaches its DOC_FILE_EDS rows through Edses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using System.ComponentModel.DataAnnotations.Schema;
using MELVILIA.AIS.Database;

namespace MELVILIA.AIS.Database
{
    [Table("DOC_FILES")]
    public class DOC_FILE : BaseAuditableEntityLevel1
    {
        public virtual List<DOC_FILE_EDS> Edses { get; set; }

        [Required]
        public int SedIsn { get; set; }

        [Required]
        [StringLength(200)]
        public string Name { get; set; }

        [Required]
        public long Volume { get; set; }

        [Required]
        public string HashCode { get; set; }

        /// <summary>
        /// Если содержимое указано как число, то автоматически заполняется ID1-ID255
        /// </summary>
        [Required]
        [Range(1, 255)]
        public int DocumentHashNumber { get; set; }

        [Required]
        public DateTime CreateTs { get; set; }

        public string Encoding { get; set; }

        /// <summary>
        /// Количество ЭЦП файла в xml
        /// </summary>
        [Required]
        public int EDSCount { get; set; }

        /// <summary>
        /// NotMapped, so LocalPath lives only on the object in memory and is neither saved to nor
        /// loaded from the table.
        /// </summary>
        [NotMapped]
        public string LocalPath { get; set; }

        /// <summary>
        /// DOC_XML_ITEM.FilesCountString counts a file as a main file when its kind is
        /// Файл_Документа and as a signature otherwise.
        /// </summary>
        public DocFileKind FileKind { get; set; }
    }
}
