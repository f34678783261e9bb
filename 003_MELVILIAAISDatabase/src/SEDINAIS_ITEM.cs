/*
 * Maps one SEDINAIS row that holds a SedId from MELVILIA and a SedId from AIS, a fund number, and
 * the time stamp and Guid of a registration request and of its response. Every setter goes through
 * SetPropertyCustom inherited from BaseEntity rather than writing its field directly, and the
 * nullable time stamps and Guids start as null on a new object.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    [Table("SEDINAIS")]
    public sealed class SEDINAIS_ITEM : BaseEntity
    {
        /// <summary>
        /// Backing fields exist so each setter can hand them by ref to SetPropertyCustom; assigning
        /// a field directly would skip whatever that method does.
        /// </summary>
        private String _sedIdFromMelvilia;        
        private DateTime? _regRequestTs;
        private Guid? _regRequestId;        
        private DateTime? _regResponseTs;
        private Guid? _regResponseId;
        private String _sedIdFromAis;
        private String _fundNumber;

        public String SedIdFromMelvilia
        {
            get { return this._sedIdFromMelvilia; }
            set { this.SetPropertyCustom(ref _sedIdFromMelvilia, value); }
        }

        public DateTime? RegRequestTs
        {
            get { return this._regRequestTs; }
            set { this.SetPropertyCustom(ref _regRequestTs, value); }
        }

        public Guid? RegRequestId
        {
            get { return this._regRequestId; }
            set { this.SetPropertyCustom(ref _regRequestId, value); }
        }

        public DateTime? RegResponseTs
        {
            get { return this._regResponseTs; }
            set { this.SetPropertyCustom(ref _regResponseTs, value); }
        }

        public Guid? RegResponseId
        {
            get { return this._regResponseId; }
            set { this.SetPropertyCustom(ref _regResponseId, value); }
        }

        public String SedIdFromAis
        {
            get { return this._sedIdFromAis; }
            set { this.SetPropertyCustom(ref _sedIdFromAis, value); }
        }

        public String FundNumber
        {
            get { return this._fundNumber; }
            set { this.SetPropertyCustom(ref _fundNumber, value); }
        }
    }
}
