using System.Collections.Generic;

namespace SolteTia.Reports
{
    /// <summary>
    /// Инициализируется пустым и заполняется по мере добавления записей<para/>
    /// Привязывается к 'Шаблон описи электронных дел v1'
    /// </summary>
    public sealed class EDocInventoryV1ReportTable : BaseReportTable, ITableRowsContainer
    {
        /// <summary>
        /// Добавить запись в отчет
        /// </summary>
        /// <param name="num">Номер документа в описи</param>        
        /// <param name="eDocIndex">Индекс электронного документа</param>
        /// <param name="title">Заголовок документа (null не критично)</param>
        /// <param name="docDates">Даты документов в виде строки</param>
        /// <param name="docsCount">Кол-во документов</param>
        /// <param name="docsSize">Размер документов в байтах</param>        
        /// <param name="srokHran">Срок хранения</param>
        /// <param name="note">Примечание</param>
        public void AddRow(int num, string eDocIndex, string title, string docDates, int docsCount, long docsSize, int srokHran, string note)
        {
            // Eight cells: a null title becomes empty and a storage period of 0 leaves its cell
            // blank.
            Rows.Add(new RowData(new List<string>() {          
                num.ToString(),
                eDocIndex,
                title ?? "",
                docDates,
                docsCount.ToString(),
                docsSize.ToString(),
                srokHran == 0 ? "" : srokHran.ToString(),
                note
            }));
        }

        /// <summary>
        /// Добавить запись в отчет (для описи с 7 колонками)
        /// </summary>
        /// <param name="num">Номер документа в описи</param>        
        /// <param name="eDocIndex">Индекс электронного документа</param>
        /// <param name="title">Заголовок документа (null не критично)</param>
        /// <param name="docDates">Даты документов в виде строки</param>
        /// <param name="docsCount">Кол-во документов</param>
        /// <param name="docsSize">Размер документов в байтах</param>        
        /// <param name="note">Примечание</param>
        public void AddRow7(int num, string eDocIndex, string title, string docDates, int docsCount, long docsSize, string note)
        {
            // Seven cells, with no storage-period column, for templates whose row has seven cells.
            Rows.Add(new RowData(new List<string>() {          
                num.ToString(),
                eDocIndex,
                title ?? "",
                docDates,
                docsCount.ToString(),
                docsSize.ToString(),             
                note
            }));
        }
    }
}
