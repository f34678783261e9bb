using System.Collections.Generic;

namespace SolteTia.Reports
{
    /// <summary>
    /// Базовый класс для реализации классов, описывающих содержимое конкретного отчета - ReportTable.
    /// </summary>
    public abstract class BaseReportTable
    {
        /// <summary>
        /// Rows always starts as an empty list so containers can be filled with AddRow straight
        /// away.
        /// </summary>
        internal BaseReportTable()
        {
            Rows = new List<RowData>();
        }

        /// <summary>
        /// Коллекция, содежащая данные о строках в таблице отчета.
        /// Этот интерфейс необходим для того, чтобы создать метод, принимающий класс, 
        /// представляющий содержание отчета. Напрямую обращаться к свойству не нужно.
        /// </summary>
        public List<RowData> Rows { get; set; }
    }
}
