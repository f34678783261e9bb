/*
 * Maps a web request row to WEB_REQUESTS with two integer ids, a package type and a request
 * status, both types taken from the IntegraService namespace.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELVILIA.AIS.WebService.IntegraService;

namespace MELVILIA.AIS.Database
{
    [Table("WEB_REQUESTS")]
    public sealed class WEB_REQUEST : BaseAuditableEntityLevel1
    {
        /// <summary>
        /// Использовать, DELO_LIST_ItemId, PSO_XML_ITEM, INNINV_XML_ITEM
        /// </summary>
        public int IDXmlPSO { get; set; }

        public int PsoId { get; set; }

        [Required]
        public PackageType PackageType { get; set; }

        [Required]
        public RequestStatus Status { get; set; }

        /// <summary>
        /// Prints PackageType and Status joined by " - "; for example, type A with status B gives
        /// "A - B".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}", this.PackageType, this.Status);
        }
    }
}
