/*
 * Records a user's last activity time, login and host. It derives from BaseEntity only, so saves
 * stamp no audit fields on it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("MELVILIA_USER_ACTIVITIES")]
    public class MELVILIA_USER_ACTIVITY : BaseEntity
    {
        [Required]
        public int UserId { get; set; }

        [Required]
        public DateTime LastActivity { get; set; }

        [Required]
        public string UserLogin { get; set; }

        [Required]
        public string Host { get; set; }
    }
}
