/*
 * Maps WEB_PACKAGES_CONTENTS, holding raw bytes in Data alongside the fields of
 * BaseAuditableEntityLevel1.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELVILIA.AIS.Database;

namespace MELVILIA.AIS.Database
{
    [Table("WEB_PACKAGES_CONTENTS")]
    public class WEB_PACKAGE_CONTENT : BaseAuditableEntityLevel1
    {
        public byte[] Data { get; set; }
    }
}
