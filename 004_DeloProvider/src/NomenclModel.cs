/*
 * Holds one nomenclature entry as read-only values passed to the constructor, plus a derived
 * display marker.
 */
using System;

namespace DeloProvider
{
    public sealed class NomenclModel
    {
        [Obsolete("Make ctor internal")]
        public NomenclModel(int isn, string name, int yearNum, int? endYear, string due, string nomNum, string security, int? e_document)
        {
            ISN_LCLASSIF = isn;
            CLASSIF_NAME = name;
            YEAR_NUMBER = yearNum;
            END_YEAR = endYear;
            DUE = due;
            NOM_NUMBER = nomNum;
            SECURITY = security;
            E_DOCUMENT = e_document;
            // E_Symbol is "@" only when E_DOCUMENT equals 1; null, 0 or any other value gives a
            // single space. For example, e_document 1 yields "@" and null yields " ".
            E_Symbol = E_DOCUMENT == 1 ? "@" : " ";
        }

        public int ISN_LCLASSIF { get; }

        public string CLASSIF_NAME { get; }

        public int YEAR_NUMBER { get; }

        public int? END_YEAR { get; }

        public string DUE { get; }

        public string NOM_NUMBER { get; }

        public string SECURITY { get; }

        public int? E_DOCUMENT { get;}

        public string E_Symbol { get; }
    }
}
