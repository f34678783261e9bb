/*
 * Stores a major and minor version pair as a plain keyed row without audit stamps.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MELVILIA.AIS.Database
{
    [Table("AIS_OWNERS")]
    public class AIS_OWNER : BaseEntity
    {
        [Required]
        public int MajorVer { get; set; }
        [Required]
        public int MinorVer { get; set; }
    }
}
