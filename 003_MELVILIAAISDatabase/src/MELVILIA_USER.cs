/*
 * Stores an application user: logins, name, department, deleted and role flags, and the focused
 * department's name, ISN and optional year. It gets full audit stamps.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{

    [Table("MELVILIA_USERS")]
    public sealed class MELVILIA_USER : BaseAuditableEntityLevel2
    {
        /// <summary>
        /// Not mapped, so the value lives only in memory and is empty on every object loaded from
        /// the database.
        /// </summary>
        [NotMapped]
        public string Old_login { get; set; }
        public string ServerLogin { get; set; }
        public string Login { get; set; }
        public string FIO { get; set; }
        public string Department { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsTechnolog { get; set; }
        public bool RVOD { get; set; }
        public bool RPSO { get; set; }
        public bool PAIS { get; set; }
        public bool VAIS { get; set; }

        public string FocusDepName { get; set; }
        public int FocusDepISN { get; set; }
        public int? FocusDepYear { get; set; }
    }
}
