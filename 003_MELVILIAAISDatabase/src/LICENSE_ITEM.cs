/*
 * Stores license data: organization and UNP identifiers, a key value, an end date and a user
 * limit.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace MELVILIA.AIS.Database
{
    [Table("LICENCES")]
    public sealed class LICENSE_ITEM : BaseAuditableEntityLevel2
    {
        public string OrgName { get; set; }
        public string UNP { get; set; }
        public string UNPF { get; set; }
        public string KeyValue { get; set; }

        /// <summary>
        /// A new object defaults to its construction time, so an unset license ends immediately.
        /// The user limit defaults to one.
        /// </summary>
        public DateTime EndDate { get; set; } = DateTime.Now;

        public int MaxUsersCount { get; set; } = 1;
    }
}
