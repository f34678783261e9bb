/*
 * Links a language code to a document XML and an inventory id, with creation stamps only.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("DOC_LANGUAGES")]
    public class DOC_LANGUAGE : BaseAuditableEntityLevel1
    {
        [Required]
        public string Code { get; set; }

        [Required]
        public virtual DOC_XML_ITEM DOC_XML_ITEM { get; set; }

        [Required]
        public int IDInnInv { get; set; }
    }
}
