namespace DeloProvider
{
    /// <summary>
    /// Классификатор Подразделения пользователя
    /// </summary>
    internal sealed class UserDepartmentNode
    {
        /// <param name="isn_list">ISN_LIST классификатора ПОДРАЗДЕЛЕНИЕ_ПОЛЬЗОВАТЕЛЯ</param>
        /// <param name="isn_node">ISN_NODE подразделения</param>
        /// <param name="due">DUE подразделения</param>
        /// <param name="weight">WEIGHT элемента классификатора</param>
        /// <param name="classif_name">Отображаемое наименование</param>
        /// <param name="is_node">IS_NODE</param>
        public UserDepartmentNode(int isn_list, int isn_node, string due, int weight, string classif_name, int is_node)
            : this(isn_list, weight, classif_name, false)
        {
            // The chained constructor has already set ISN_LIST, WEIGHT, Caption, an empty Childs
            // array and Root false, so this node is selectable.
            this.ISN_NODE = isn_node;
            this.DUE = due;
            this.IS_NODE = is_node;
            // A person is detected only by IS_NODE equal to 1; any other value, including zero, is
            // treated as a department.
            this.IsPerson = IS_NODE == 1;
        }

        /// <param name="isn_list">ISN_LIST классификатора ПОДРАЗДЕЛЕНИЕ_ПОЛЬЗОВАТЕЛЯ</param>
        /// <param name="isn_lclassif">ISN_LCLASSIF исходной организации</param>
        /// <param name="name">Отображаемое наименование</param>
        /// <param name="weight">WEIGHT элемента классификатора</param>
        /// <param name="ref_isn_list">REF_ISN_LIST классификатора ОРГАНИЗАЦИИ, в котором по ISN_LIST_CL найти DUE</param>
        public UserDepartmentNode(int isn_list, int isn_lclassif, string name, int weight, int ref_isn_list)
            : this(isn_list, weight, name, true)
        {
            // Root nodes keep ISN_NODE, DUE and IS_NODE at their defaults (0, null, 0); DUE must
            // be looked up in the REF_ISN_LIST classifier by ISN_LCLASSIF.
            this.ISN_LCLASSIF = isn_lclassif;
            this.REF_ISN_LIST = ref_isn_list;
            // A root is never a person, whatever is later added under it.
            IsPerson = false;
        }

        /// <param name="isn_list">ISN_LIST</param>
        /// <param name="weight">WEIGHT</param>
        /// <param name="caption">Отображаемое значение</param>
        /// <param name="root">Корневой ли узел дерева?</param>
        private UserDepartmentNode(int isn_list, int weight, string caption, bool root)
        {
            this.ISN_LIST = isn_list;
            this.WEIGHT = weight;
            this.Caption = caption;
            // Start with an empty array rather than null, so code walking Childs works on leaves
            // without a null check.
            this.Childs = new UserDepartmentNode[0];
            // Only the organization constructor passes true here, so a root cannot be picked in
            // the selector.
            Root = root;
        }

        #region Элементы классификатора

        /// <summary>
        /// ISN_LIST элемента классификатора
        /// </summary>
        public int ISN_LIST { get; }

        /// <summary>
        /// ISN подразделения
        /// </summary>
        public int ISN_NODE { get; }

        /// <summary>
        /// DUE подразделения
        /// </summary>
        public string DUE { get; }

        /// <summary>
        /// IS_NODE подразделения
        /// </summary>
        public int IS_NODE { get; }

        /// <summary>
        /// Вес элемента классификатора
        /// </summary>
        public int WEIGHT { get; }

        /// <summary>
        /// ISN_LCLASSIF исходной организации.
        /// </summary>
        public int ISN_LCLASSIF { get; }

        /// <summary>
        /// ISN_LIST справочника 'Организация' из которой брать DUE, по ISN_LCLASSIF.
        /// </summary>
        public int REF_ISN_LIST { get; }
        #endregion


        /// <summary>
        /// Дочерние узлы
        /// </summary>
        public UserDepartmentNode[] Childs { get; set; }

        /// <summary>
        /// Проверка, является ли узел подразделением или пользователем
        /// </summary>
        public bool IsPerson { get; }

        /// <summary>
        /// Корневой элемент дерева.
        /// Пользователь не может выбрать корневой узел дерева.
        /// Отображается только для отображения вложенности.
        /// </summary>
        public bool Root { get; }

        /// <summary>
        /// Отображаемый в селекторе текст
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// Программа отображения, отрисовывает на экран содержанрие items.Add
        /// </summary>
        public override string ToString() => Caption;

    }
}
