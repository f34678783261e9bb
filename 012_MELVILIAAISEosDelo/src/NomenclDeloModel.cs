/*
 * Holds one nomenclature case as read-only values set by the second constructor, which also
 * derives the display mark E_Symbol from E_DOCUMENT.
 */
namespace MELVILIA.AIS.EosDelo
{
    /// <summary>
    /// Дело номенклатуры (NOMENKL_CL).
    /// </summary>
    public sealed class NomenclDeloModel
    {
        /// <summary>
        /// Leaves every property at its default, so E_Symbol is null here rather than a mark.
        /// </summary>
        public NomenclDeloModel() { }

        public NomenclDeloModel(int isn, string name, int yearNum, int? endYear, string due, string nomNum, string security,
                                int? e_document, int archFlag, string shelfLife, string note, int closed, string article)
        {
            ISN_LCLASSIF = isn;
            CLASSIF_NAME = name;
            YEAR_NUMBER = yearNum;
            END_YEAR = endYear;
            DUE = due;
            NOM_NUMBER = nomNum;
            SECURITY = security;
            E_DOCUMENT = e_document;
            // Only an E_DOCUMENT of exactly 1 gives "@"; 0, 2 or null all give a single space.
            E_Symbol = E_DOCUMENT == 1 ? "@" : " ";
            ARCH_FLAG = archFlag;
            SHELF_LIFE = shelfLife;
            NOTE = note;
            CLOSED = closed;
            ARTICLE = article;
        }

        public int ISN_LCLASSIF { get; }

        public string CLASSIF_NAME { get; }

        public int YEAR_NUMBER { get; }

        public int? END_YEAR { get; }

        public string DUE { get; }

        public string NOM_NUMBER { get; }

        public string SECURITY { get; }

        public int? E_DOCUMENT { get; }

        public string E_Symbol { get; }

        public int ARCH_FLAG { get; }

        public string SHELF_LIFE { get; }

        public string NOTE { get; }

        public int CLOSED { get; }

        public string ARTICLE { get; }
    }
}
