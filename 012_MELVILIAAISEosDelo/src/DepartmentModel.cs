using System;
using System.Collections.Generic;

namespace MELVILIA.AIS.EosDelo
{
    /// <summary>
    /// Подразделение (DEPARTMENT) с номенклатурой дел.
    /// </summary>
    public sealed class DepartmentModel
    {
        public DepartmentModel(string classif_name, int isn_node, int isn_high_node, string due, DateTime? start_date,
                               DateTime? end_date, bool deleted, string department_due, bool hasChild,
                               string department_index, int is_node)
        {
            CLASSIF_NAME = classif_name;
            ISN_NODE = isn_node;
            ISN_HIGH_NODE = isn_high_node;
            DUE = due;
            START_DATE = start_date;
            END_DATE = end_date;
            DELETED = deleted;
            DEPARTMENT_DUE = department_due;
            HasChild = hasChild;
            DEPARTMENT_INDEX = department_index;
            IS_NODE = is_node;
            NomenclList = new List<NomenclDeloModel>();
        }

        /// <summary>
        /// Значение записи (поле "CLASSIF_NAME")
        /// </summary>
        public string CLASSIF_NAME { get; }
        public int ISN_NODE { get; }
        /// <summary>
        /// Вн. код родительской записи
        /// </summary>
        public int ISN_HIGH_NODE { get; }
        public string DUE { get; }
        public DateTime? START_DATE { get; }
        public DateTime? END_DATE { get; }
        /// <summary>
        /// Логически удалено
        /// </summary>
        public bool DELETED { get; }
        /// <summary>
        /// DUE картотеки подразделения
        /// </summary>
        public string DEPARTMENT_DUE { get; }
        /// <summary>
        /// true если есть дочерние подразделения
        /// </summary>
        public bool HasChild { get; }
        public string DEPARTMENT_INDEX { get; }
        public int IS_NODE { get; }
        /// <summary>
        /// Номенклатура дел
        /// </summary>
        public List<NomenclDeloModel> NomenclList { get; set; }
        /// <summary>
        /// Есть право "Опись дел" в картотеке подразделения
        /// </summary>
        public bool EST_PRAVO { get; set; }
    }
}
