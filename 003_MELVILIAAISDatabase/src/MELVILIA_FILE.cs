/*
 * Maps a stored file record to MELVILIA_FILES: its type, full name, hash, signature count,
 * deletion flag and size. The bytes sit in a separate MELVILIA_FILE_CONTENT row and the signatures
 * in MELVILIA_FILE_EDS rows. The read-only properties derive display values from EdsCount and from
 * the name of the FileType enum member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("MELVILIA_FILES")]
    public class MELVILIA_FILE : BaseAuditableEntityLevel1
    {
        #region ctor
        /// <summary>
        /// Initialises nothing, so Edses stays null on a new object until it is assigned or loaded.
        /// </summary>
        public MELVILIA_FILE()
        {

        }

        #endregion

        #region атрибутивный состав

        [Required]
        public MelviliaFileTypeKind FileType { get; set; }

        [Required]
        public string FullFileName { get; set; }

        /// <summary>
        /// Хэш содержимого файла
        /// </summary>
        public string Hash { get; set; }

        /// <summary>
        /// Количество ЭЦП файла
        /// </summary>
        public int EdsCount { get; set; }

        /// <summary>
        /// Флаг файла удалённого пользователем
        /// </summary>
        [Required]
        public bool IsDeleted { get; set; }

        [Required]
        public long FileSize { get; set; }
        #endregion

        #region ссылочная часть

        [Required]
        public virtual MELVILIA_FILE_CONTENT FileContent { get; set; }

        public virtual List<MELVILIA_FILE_EDS> Edses { get; set; }

        #endregion

        #region static

        public string IsHaveEDS
        {
            get
            {
                // Returns "+" when EdsCount is above zero, and an empty string for zero or
                // negative counts.
                return EdsCount > 0 ? "+" : "";
            }
        }

        public string DocumentType
        {
            get
            {
                // Tests the lower-cased enum member name: any FileType whose name contains "xml"
                // counts as XML, and every other value as a Word document.
                if (FileType.ToString().ToLower().Contains("xml"))
                {
                    return "Файл XML";
                }
                else
                {
                    return "Документ WORD";
                }
            }
        }
        public bool DocumentTypeForImage
        {
            get
            {
                if (FileType.ToString().ToLower().Contains("xml"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public bool IsXML
        {
            get
            {
                // Uses the same name test as DocumentTypeForImage with the result inverted, so
                // IsXML is always its negation.
                if (FileType.ToString().ToLower().Contains("xml"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        public override string ToString()
        {
            // For example, FileType member X with FullFileName a.docx gives "X - a.docx".
            return string.Format("{0} - {1}", this.FileType, this.FullFileName);
        }
    }
}
