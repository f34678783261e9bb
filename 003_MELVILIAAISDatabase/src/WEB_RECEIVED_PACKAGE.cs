/*
 * Maps a received web package to WEB_RECEIVED_PACKAGES, extending Base_WEB_PACKAGE with a required
 * error flag and a list of element rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MELVILIA.AIS.Database;

namespace MELVILIA.AIS.Database
{
    [Table("WEB_RECEIVED_PACKAGES")]
    public class WEB_RECEIVED_PACKAGE : Base_WEB_PACKAGE
    {
        public WEB_RECEIVED_PACKAGE()
        {
            // Starts empty so elements can be added to a new package without a null check.
            InfoItems = new List<WEB_RECEIVED_PACKAGE_ELEMENT>();
        }

        #region ссылочная часть
        public virtual List<WEB_RECEIVED_PACKAGE_ELEMENT> InfoItems { get; set; }
        #endregion

        /// <summary>
        /// Флаг ошибки пакета
        /// </summary>
        [Required]
        public bool IsError { get; set; }
    }
}
