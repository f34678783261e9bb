using System;
using System.Collections.Generic;

namespace DeloProvider
{
    /// <summary>
    /// УИР - номенклатурные делО
    /// </summary>
    public sealed class DepartmentModelSS
    {
        /// <summary>
        /// The database field values are copied as given; HasChild is not set here and stays false
        /// until the caller assigns it.
        /// </summary>
        [Obsolete("Make ctor internal")]
        public DepartmentModelSS(string classif_name, int isn_node, int isn_high_node, string due, bool deleted)
        {
            CLASSIF_NAME = classif_name;
            ISN_NODE = isn_node;
            ISN_HIGH_NODE = isn_high_node;
            DUE = due;
            DELETED = deleted;
            // Starts empty, never null, so callers can add nomenclatures without a null check.
            NomenclList = new List<NomenclModel>();
        }
        /// <summary>
        /// Значение записи (поле "CLASSIF_NAME")
        /// </summary>
        public string CLASSIF_NAME { get; private set; }
        /// <summary>
        /// Вн. код текущей записи (поле "ISN" или "ISN_TREE")
        /// </summary>
        public int ISN_NODE { get; private set; }
        /// <summary>
        /// Вн. код родительской записи (поле "ISN" или "ISN_TREE")
        /// </summary>
        public int ISN_HIGH_NODE { get; private set; }
        /// <summary>
        /// Код записи (поле "DUE")
        /// </summary>
        public string DUE { get; private set; }
        /// <summary>
        /// true при выбранном флаге "показывать удаленные подразделения" (поле "MARK_DELETE")
        /// </summary>
        public bool DELETED { get; private set; }
        /// <summary>
        /// Номенклатуры
        /// </summary>
        public List<NomenclModel> NomenclList { get; set; }
        /// <summary>
        /// true если есть дочерние подразделения
        /// </summary>
        public bool HasChild { get; set; }

        /// <summary>
        /// The department name is its text form, so anything that displays the object as text shows
        /// CLASSIF_NAME.
        /// </summary>
        public override string ToString()
        {
            return CLASSIF_NAME;
        }
    }
}
