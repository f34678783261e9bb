/*
 * Base for sent and received web packages. It derives only from Level1, so saves stamp creation
 * info and never change info.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELVILIA.AIS.WebService.IntegraService;

namespace MELVILIA.AIS.Database
{
    public abstract class Base_WEB_PACKAGE : BaseAuditableEntityLevel1
    {
        [Required]
        public Guid PacketId { get; set; }

        [Required]
        public DateTime DateOfTransmission { get; set; }

        [Required]
        public PackageType PackType { get; set; }

        public virtual WEB_PACKAGE_CONTENT PackageBody { get; set; }
    }
}
