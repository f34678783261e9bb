/*
 * Shared audited base for delo entities that adds a required protection flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MELVILIA.AIS.Database
{
    public abstract class BASE_DELO_ITEM : BaseAuditableEntityLevel2, IProtected
    {
        [Required]
        public bool IsProtected { get; set; }
    }
}
