/*
 * Holds one row of AIS settings: web service address, file figures, package sizing and a
 * semicolon-separated list of sign kinds. The property initializers set the defaults, so a newly
 * constructed row carries them before any database read.
 */
using System;
using MELVILIA.AIS.Constants;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MELVILIA.AIS.Database
{
    [Table("AIS_ITEMS")]
    public sealed class AIS_ITEM: BaseAuditableEntityLevel2
    {
        public AIS_ITEM()
        {
        }

        public string URL_WebService { get; set; }

        public bool IsLimit { get; set; }

        public int MELVILIA_FileCount { get; set; }

        public long MELVILIA_FileSize { get; set; }

		/// <summary>
		/// Validation rejects values outside 5 to 200, so the default constant must lie in that
		/// range.
		/// </summary>
		[Range(5, 200)]
		public int Package_Size { get; set; } = GeneralConstants.DefaultDocPacketSize;

        public int Plan_FileCount { get; set; } = 1000;

        public int Plan_FileSize { get; set; } = 2;

        public string SignsKindsToSendInEoPackage { get; set; }

        /// <summary>
        /// Has only a getter, so EF does not map it. Null or empty text gives an empty array, "A;B"
        /// gives two items, and "A;;B" keeps an empty middle item.
        /// </summary>
        public string[] SignsKindsToSendInEoPackageArray => string.IsNullOrEmpty(SignsKindsToSendInEoPackage) 
            ? new string[0]
            : SignsKindsToSendInEoPackage.Split(';');
    }
}
