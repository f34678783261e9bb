/*
 * Maps one element of a received web package to WEB_RECEIVED_PACKAGES_ELEMENTS, with an error code
 * and text plus the *Inv, *Delo and *Doc index, status and comment values, all kept as strings.
 */
using SolteTia.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("WEB_RECEIVED_PACKAGES_ELEMENTS")]
    public sealed class WEB_RECEIVED_PACKAGE_ELEMENT : BaseAuditableEntityLevel1
    {
        /// <summary>
        /// Required makes the column non-nullable and fails validation on save if null; the other
        /// strings may be null.
        /// </summary>
        [Required]
        public String ErrorCode { get; set; }
        public String ErrorText { get; set; }
        public String ExtIndexInv { get; set; }
        public String InvIndexInv { get; set; }
        public String StatusInv { get; set; }
        public String CommentInv { get; set; }
        public String AkIndexDelo { get; set; }
        public String ExtIndexDelo { get; set; }
        public String ExtIndexDoc { get; set; }
        public String EoIndexDoc { get; set; }
    }
}
