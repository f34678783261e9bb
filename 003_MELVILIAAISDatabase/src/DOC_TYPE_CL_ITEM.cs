/*
 * Maps the DOC_TYPE_CL dictionary as a sealed BaseDocDictionary with no fields of its own. Its
 * overrides return fixed captions, the SED code prefix and the XML signature for every instance.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MELVILIA.AIS.Database
{
    /// <summary>
    /// Вид документа
    /// </summary>
    [Table("DOC_TYPE_CL")]
    public sealed class DOC_TYPE_CL_ITEM : BaseDocDictionary
    {
        public override string Description
        {
            get { return "Вид документа"; }
        }

        public override string Description2
        {
            get { return "вида документа"; }
        }

        public override string SEDCodePrefix
        {
            get { return "вд."; }
        }

        public override string XMLSignature
        {
            get { return "Виды документов"; }
        }
    }
}
