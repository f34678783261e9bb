using System;
using DeloProvider;

namespace MELVILIA.AIS.EosDelo
{
    /// <summary>
    /// Документ дела для описи: РК из журнала номенклатуры с корреспондентом, грифом и счётчиками связей и файлов.
    /// </summary>
    public sealed class DocRcModel
    {
        public DocRcModel(int isn, RcType docKind, int numInKeep, string freeNum, DateTime docDate, string annotat,
                          string correspondent, string grifName, int? eDocument, int refDocNum, int refFileNum,
                          int nonEcpFileCount, string inInvAnnotation, int? numGroup, string note)
        {
            Isn = isn;
            DocKind = docKind;
            NumInKeep = numInKeep;
            FREE_NUM = freeNum;
            DOC_DATE = docDate;
            ANNOTAT = annotat;
            Correspondent = correspondent;
            GRIF_NAME = grifName;
            E_DOCUMENT = eDocument;
            RefDocNum = refDocNum;
            RefFileNum = refFileNum;
            NonECPFileCount = nonEcpFileCount;
            InInvAnnotation = inInvAnnotation;
            NumGroup = numGroup;
            Note = note;
        }

        public int Isn { get; }
        public RcType DocKind { get; }
        /// <summary>
        /// Порядковый номер в деле (реквизит numInKeep).
        /// </summary>
        public int NumInKeep { get; }
        public string FREE_NUM { get; }
        public DateTime DOC_DATE { get; }
        public string ANNOTAT { get; }
        public string Correspondent { get; }
        public string GRIF_NAME { get; }
        public int? E_DOCUMENT { get; }
        /// <summary>
        /// Число связанных РК.
        /// </summary>
        public int RefDocNum { get; }
        /// <summary>
        /// Число файлов РК.
        /// </summary>
        public int RefFileNum { get; }
        /// <summary>
        /// Число файлов РК без ЭП.
        /// </summary>
        public int NonECPFileCount { get; }
        /// <summary>
        /// Примечание для описи (реквизит noteInInven).
        /// </summary>
        public string InInvAnnotation { get; }
        /// <summary>
        /// Номер группы связанных документов.
        /// </summary>
        public int? NumGroup { get; set; }
        public string Note { get; }
    }
}
