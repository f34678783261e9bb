/*
 * Maps the DOC_CLASS_CL table as a sealed BaseDocDictionary with no fields of its own. Its four
 * overrides return fixed strings: two captions, the SED code prefix and the XML signature, the
 * same for every instance.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    /// <summary>
    /// Класс документа
    /// </summary>
    [Table("DOC_CLASS_CL")]
    public sealed class DOC_CLASS_CL_ITEM : BaseDocDictionary
    {
        public override string Description
        {
            get { return "Класс документа"; }
        }

        public override string Description2
        {
            get { return "класса документа"; }
        }

        public override string SEDCodePrefix
        {
            get { return "кд."; }
        }

        public override string XMLSignature
        {
            get { return "Классы документов"; }
        }
    }
}
