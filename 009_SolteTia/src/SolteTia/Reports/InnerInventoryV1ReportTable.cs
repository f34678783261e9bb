using System;
using System.Collections.Generic;

namespace SolteTia.Reports
{
    /// <summary>
    /// Инициализируется пустым и заполняется по мере добавления записей <para/>
    /// </summary>
    public sealed class InnerInventoryV1ReportTable : BaseReportTable, ITableRowsContainer
    {
        /// <summary>
        /// Добавить запись в отчет
        /// </summary>
        /// <param name="num">Номер документа в описи</param>
        /// <param name="eDocDate">Дата создания документа</param>
        /// <param name="eDocTitle">Заголовок документа</param>
        /// <param name="filesCount">Кол-во файлов</param>
        /// <param name="filesSize">Размер файлов в байтах</param>
        /// <param name="hash">Хэш, полученный по ГОСТ Р 34.11-94</param>
        /// <param name="note">Примечание</param>
        public void AddRow(int num, DateTime eDocDate, string eDocTitle, int filesCount, long filesSize, string hash, string note)
        {
            // Produces a seven-cell row; the order must match the columns of the template row.
            Rows.Add(new RowData(new List<string>() {          
                num.ToString(),
                eDocDate.ToShortDateString(),
                eDocTitle,
                filesCount.ToString(),
                filesSize.ToString(),
                hash,
                note
            }));
        }
    }
}
