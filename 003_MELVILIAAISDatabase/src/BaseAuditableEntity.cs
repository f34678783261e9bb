/*
 * Two-level audit base. Level1 adds a required creator id and creation time, and Level2 adds
 * nullable change stamps. The fill methods are internal, so only code in this assembly, such as
 * the context's save path, sets the stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    public abstract class BaseAuditableEntityLevel1 : BaseEntity
    {
        [Required]
        public int CREATE_WHO { get; set; }

        [Required]
        public DateTime CREATE_DATE { get; set; }

        /// <summary>
        /// The context calls this for Added entries before validation runs, which lets the required
        /// stamps pass validation.
        /// </summary>
        internal void FillCreationInfo(int userId)
        {
            CREATE_WHO = userId;
            // Uses local time, not UTC.
            CREATE_DATE = DateTime.Now;
        }
    }

    /// <summary>
    /// Change stamps stay null until the context saves the entry as Modified.
    /// </summary>
    public abstract class BaseAuditableEntityLevel2 : BaseAuditableEntityLevel1
    {
        public int? CHANGE_WHO { get; set; }

        public DateTime? CHANGE_DATE { get; set; }

        internal void FillChangingInfo(int userId)
        {
            CHANGE_WHO = userId;
            CHANGE_DATE = DateTime.Now;
        }
    }
}
