/*
 * Maps MELVILIA_FILES_CONTENTS, holding the raw bytes that a MELVILIA_FILE reaches through
 * FileContent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("MELVILIA_FILES_CONTENTS")]
    public class MELVILIA_FILE_CONTENT : BaseAuditableEntityLevel1
    {
        public byte[] Content { get; set; }
    }
}
