/*
 * Maps a sent web package to WEB_SENT_PACKAGES: a required SentResult, an optional PacketIdPSO and
 * deny reason, and virtual navigation properties to the received package, PSO list item, PSO XML
 * item and element list, which Entity Framework can load lazily.
 */
using MELVILIA.AIS.Logger;
using SolteTia.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("WEB_SENT_PACKAGES")]
    public class WEB_SENT_PACKAGE : Base_WEB_PACKAGE
    {
        public Guid? PacketIdPSO { get; set; }
        [Required]
        public SentPackageResultKind SentResult { get; set; }
        public string RequestDenyReason { get; set; }
        public virtual WEB_RECEIVED_PACKAGE ReceivedPackage { get; set; }
        public virtual PSO_LIST_ITEM Pso { get; set; }
        public virtual List<WEB_SENT_PACKAGE_ELEMENT> Elements { get; set; }
        public virtual PSO_XML_ITEM Psx { get; set; }
    }
}
