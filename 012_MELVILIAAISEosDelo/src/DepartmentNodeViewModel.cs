/*
 * Each node keeps its parent and source model, and the caller fills Childs. FillBy copies the
 * displayed fields from any DepartmentModel, so they can come from a different model than Source.
 * Only Selected raises PropertyChanged; the other setters change state silently.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MELVILIA.AIS.EosDelo
{
    /// <summary>
    /// Узел дерева подразделений окна выбора подразделения.
    /// </summary>
    public sealed class DepartmentNodeViewModel : IHierarchyItem, INotifyPropertyChanged
    {
        private bool _selected;

        /// <summary>
        /// Caption, Due, Isn and the other display fields keep their defaults until FillBy runs,
        /// and Childs starts empty.
        /// </summary>
        public DepartmentNodeViewModel(DepartmentNodeViewModel parent, DepartmentModel source)
        {
            ParentNode = parent;
            Source = source;
            Childs = new List<DepartmentNodeViewModel>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DepartmentNodeViewModel ParentNode { get; }

        public DepartmentModel Source { get; }

        public string Caption { get; set; }

        public string Due { get; set; }

        public int Isn { get; set; }

        public int? IsnParent { get; set; }

        /// <summary>
        /// Вершина (IS_NODE = 0), а не лист.
        /// </summary>
        public bool IsNode { get; set; }

        public HierarchyItemKind Kind => IsNode ? HierarchyItemKind.Вершина : HierarchyItemKind.Лист;

        public List<DepartmentNodeViewModel> Childs { get; set; }

        /// <summary>
        /// Builds a new list on every read and filters only the direct children.
        /// </summary>
        public List<DepartmentNodeViewModel> VisibleChilds => Childs.Where(x => x.Visible).ToList();

        public bool Visible { get; set; }

        public bool Selected {
            get => _selected;
            set {
                _selected = value;
                // The event fires on every assignment, even when the value does not change.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected)));
            }
        }

        /// <summary>
        /// Право "Опись дел" в картотеке подразделения.
        /// </summary>
        public bool EST_PRAVO => Source?.EST_PRAVO == true;

        public void FillBy(DepartmentModel source)
        {
            Caption = source.CLASSIF_NAME;
            Due = source.DUE;
            Isn = source.ISN_NODE;
            // ISN_HIGH_NODE is an int, so after FillBy IsnParent is never null, even for a root.
            IsnParent = source.ISN_HIGH_NODE;
            IsNode = source.IS_NODE == 0;
        }

        /// <summary>
        /// Конечные узлы (без дочерних) среди потомков.
        /// </summary>
        public List<DepartmentNodeViewModel> GetLastNodes()
        {
            // The walk is depth-first in Childs order, ignores Visible and never includes this
            // node. For example, if A has children B (none) and C (children D, E), the result is
            // [B, D, E].
            var result = new List<DepartmentNodeViewModel>();
            foreach (var child in Childs) {
                if (child.Childs.Count == 0)
                    result.Add(child);
                else
                    result.AddRange(child.GetLastNodes());
            }
            return result;
        }
    }
}
