/*
 * Maps the INNINV_PARAMS settings row tied to a UserId as a sealed BaseAuditableEntityLevel2. Each
 * property is backed by a private field, and every setter calls SetPropertyCustom, so each
 * assignment made through a property is reported by name. The settings are integer and boolean
 * flags, several of them stored next to a string code or certificate value, plus one enum flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SolteTia.Enums;

namespace MELVILIA.AIS.Database
{
    [Table("INNINV_PARAMS")]
    public sealed class INNINV_PARAM : BaseAuditableEntityLevel2
    {
        /// <summary>
        /// Write the backing fields only through their properties. Assigning a field directly skips
        /// SetPropertyCustom, and no change is reported.
        /// </summary>
        private int _userId;
        public int UserId { get { return _userId; } set { SetPropertyCustom(ref _userId, value); } }

        /// <summary>
        /// PSO_PARAM also has a FlagNumInKeep, marked Required there. No property in this class
        /// carries a validation attribute.
        /// </summary>
        private int _flagNumInKeep;
        public int FlagNumInKeep { get { return _flagNumInKeep; } set { SetPropertyCustom(ref _flagNumInKeep, value); } }

        /// <summary>
        /// FlagDocLanguage with LangStrCode, FlagDocType with TypeCode and FlagDocClass with
        /// ClassCode are stored as independent flag and code pairs. Nothing in this class ties a
        /// code to its flag.
        /// </summary>
        private int _flagDocLanguage;
        public int FlagDocLanguage { get { return _flagDocLanguage; } set { SetPropertyCustom(ref _flagDocLanguage, value); } }

        private string _langStrCode;
        public string LangStrCode { get { return _langStrCode; } set { SetPropertyCustom(ref _langStrCode, value); } }

        private int _flagDocType;
        public int FlagDocType { get { return _flagDocType; } set { SetPropertyCustom(ref _flagDocType, value); } }

        private string _typeCode;
        public string TypeCode { get { return _typeCode; } set { SetPropertyCustom(ref _typeCode, value); } }

        private int _flagDocClass;
        public int FlagDocClass { get { return _flagDocClass; } set { SetPropertyCustom(ref _flagDocClass, value); } }

        private string _classCode;
        public string ClassCode { get { return _classCode; } set { SetPropertyCustom(ref _classCode, value); } }

        private int _flagDocFiles;
        public int FlagDocFiles { get { return _flagDocFiles; } set { SetPropertyCustom(ref _flagDocFiles, value); } }

        private string _creatorFIO;
        public string CreatorFIO { get { return _creatorFIO; } set { SetPropertyCustom(ref _creatorFIO, value); } }

        private string _creatorPosition;
        public string CreatorPosition { get { return _creatorPosition; } set { SetPropertyCustom(ref _creatorPosition, value); } }

        /// <summary>
        /// FlagCreatorPKC, CreatorCertSerial and SavedCertName have the same names as
        /// auto-properties in PSO_PARAM.
        /// </summary>
        private bool _flagCreatorPKC;
        public bool FlagCreatorPKC { get { return _flagCreatorPKC; } set { SetPropertyCustom(ref _flagCreatorPKC, value); } }

        private string _creatorCertSerial;
        public string CreatorCertSerial { get { return _creatorCertSerial; } set { SetPropertyCustom(ref _creatorCertSerial, value); } }

        private bool _flagNote;
        public bool FlagNote { get { return _flagNote; } set { SetPropertyCustom(ref _flagNote, value); } }

        private bool _flagInInvDocx;
        public bool FlagInInvDocx { get { return _flagInInvDocx; } set { SetPropertyCustom(ref _flagInInvDocx, value); } }

        private string _savedCertName;
        public string SavedCertName { get { return _savedCertName; } set { SetPropertyCustom(ref _savedCertName, value); } }

        /// <summary>
        /// This is the only enum-typed flag, from SolteTia.Enums; the other flags are int or bool.
        /// </summary>
        private IsHaveAtributeOperationKind _flagEDS;
        public IsHaveAtributeOperationKind FlagEDS { get { return _flagEDS; } set { SetPropertyCustom(ref _flagEDS, value); } }
        
        private int _flagLongNames;
        public int FlagLongNames { get { return _flagLongNames; } set { SetPropertyCustom(ref _flagLongNames, value); } }

        private bool _flagOnlyPDF;
        public bool FlagOnlyPDF { get { return _flagOnlyPDF; } set { SetPropertyCustom(ref _flagOnlyPDF, value); } }
    }
}
