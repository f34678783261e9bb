/*
 * Audited base for code-and-name dictionary entries. Every writable property routes its setter
 * through SetPropertyCustom with its own name. Derived classes override the virtual text members
 * to supply descriptions, an XML signature and a SED code prefix, and SEDCode combines that prefix
 * with Code.
 */
using System.ComponentModel.DataAnnotations;

namespace MELVILIA.AIS.Database
{
    public abstract class BaseDocDictionary : BaseAuditableEntityLevel2
    {
        #region "Поля"

        /// <summary>
        /// Protected, unlike the other backing fields, so derived classes can read or write the
        /// code directly.
        /// </summary>
        protected string _code;
        private string _name;
        private string _note;
        private bool _isDeleted;
        private int _existInSED;

        #endregion

        #region "Свойства"

        public string Code
        {
            get => _code;
            set => this.SetPropertyCustom(ref _code, value, nameof(this.Code));
        }

        public string Name
        {
            get => _name;
            set => this.SetPropertyCustom(ref _name, value, nameof(this.Name));
        }

        public string Note
        {
            get => _note;
            set => this.SetPropertyCustom(ref _note, value, nameof(this.Note));
        }

        public bool IsDeleted
        {
            get => _isDeleted;
            set => this.SetPropertyCustom(ref _isDeleted, value, nameof(this.IsDeleted));
        }

        public int ExistInSED
        {
            get => _existInSED;
            set => this.SetPropertyCustom(ref _existInSED, value, nameof(this.ExistInSED));
        }

        public virtual string Description => string.Empty;

        public virtual string Description2 => string.Empty;

        public virtual string SEDCodePrefix => string.Empty;

        /// <summary>
        /// Computed on each read. With a prefix "K-" and Code "12" it returns "K-12".
        /// </summary>
        public string SEDCode => SEDCodePrefix + Code;

        public virtual string XMLSignature => string.Empty;

        #endregion
    }
}
