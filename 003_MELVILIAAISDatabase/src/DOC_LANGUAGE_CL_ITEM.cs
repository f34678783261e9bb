/*
 * Maps the DOC_LANGUAGE_CL dictionary as a serializable BaseDocDictionary that adds a Code_Num
 * string and returns fixed captions and a prefix from its overrides.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    /// <summary>
    /// Язык документа
    /// </summary>
    [Table("DOC_LANGUAGE_CL")]
    [Serializable]
    public sealed class DOC_LANGUAGE_CL_ITEM : BaseDocDictionary
    {
        private string _code_Num;
        public string Code_Num
        {
            get { return _code_Num; }
            set { SetPropertyCustom(ref _code_Num, value); }
        }
        public override string Description
        {
            get { return "Язык документа"; }
        }

        public override string Description2
        {
            get { return "языка документа"; }
        }

        public override string SEDCodePrefix
        {
            get { return "яз."; }
        }

        public override string XMLSignature
        {
            get { return "Языки документов"; }
        }

        public override string ToString()
        {
            // Joins Code_Num, Code and Name with semicolons: "1", "X" and "Y" give "1;X;Y", and a
            // null part leaves an empty segment, as in ";X;Y".
            return this.Code_Num + ";" + this.Code + ";" + this.Name;
        }
    }
}
