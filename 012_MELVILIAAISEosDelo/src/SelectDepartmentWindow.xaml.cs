/*
 * Lets the user pick a department from a flat list shown as a tree, filtered by year, caption text
 * and a deleted-items toggle. CreateHierarchy rebuilds the whole tree on every filter change. It
 * links departments by ISN_HIGH_NODE under a synthetic root, marks each node by date overlap and
 * caption match, then forces ancestors of visible nodes visible and binds the root's
 * VisibleChilds. The year buttons rebuild and then try to reselect the previous Due. Accepting
 * rejects departments without EST_PRAVO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MELVILIA.AIS.EosDelo
{
    public partial class SelectDepartmentWindow : Window
    {
        /// <summary>
        /// Synthetic root, replaced on every rebuild; its children are the top-level departments.
        /// </summary>
        private DepartmentNodeViewModel _rootNode;
        /// <summary>
        /// Flat source list, held by reference and only read here.
        /// </summary>
        private readonly List<DepartmentModel> _allDepartments;

        public DepartmentModel SelectedDepartment { get; private set; }
        /// <summary>
        /// The constructor overwrites this default with the passed year.
        /// </summary>
        public int SelectedYear { get; set; } = DateTime.Today.Year - 1;

        /// <summary>
        /// Order matters: the date filter reads yearTextBox, not SelectedYear, so the box is filled
        /// before CreateHierarchy. Selection comes last because it searches the bound tree items.
        /// </summary>
        public SelectDepartmentWindow(Window owner, List<DepartmentModel> departmentList, int year,
                                      string selectedDue)
        {
            InitializeComponent();

            Owner = owner;
            _allDepartments = departmentList;
            SelectedYear = year;
            yearTextBox.Text = SelectedYear.ToString();
            CreateHierarchy();
            SelectDepartment(selectedDue);
        }

        private void CreateHierarchy()
        {
            // With Isn 0, only departments whose ISN_HIGH_NODE chain reaches 0 appear in the tree.
            _rootNode = new DepartmentNodeViewModel(null, null)
            {
                Caption = "root",
                Due = "0.",
                Isn = 0,
                IsnParent = null,
                IsNode = true
            };
            // Nodes are marked on their own before ancestors are promoted, so a matching child
            // keeps its non-matching parents in view.
            FillCompleteHierarchy(_rootNode);
            MarkSingleNodesByFilter(_rootNode);
            SetVisibleForParents(_rootNode);
            departmentsTreeView.ItemsSource = _rootNode.VisibleChilds;
        }

        private void FillCompleteHierarchy(DepartmentNodeViewModel parentNode)
        {
            // Each call scans the whole list for children, and the tree is built depth-first.
            IEnumerable<DepartmentModel> childs = _allDepartments.Where(x => x.ISN_HIGH_NODE == parentNode.Isn);
            foreach (DepartmentModel child in childs) {
                // An indeterminate checkbox shows deleted departments; only an explicit unchecked
                // state hides them. Skipping a deleted department also drops its whole subtree.
                if (showLogicallyDeletedComboBox.IsChecked.HasValue) {
                    if (!showLogicallyDeletedComboBox.IsChecked.Value && child.DELETED) {
                        continue;
                    }
                }
                var childNode = new DepartmentNodeViewModel(parentNode, child)
                {
                    Childs = new List<DepartmentNodeViewModel>()
                };
                childNode.FillBy(child);
                parentNode.Childs.Add(childNode);
                FillCompleteHierarchy(childNode);
            }
        }

        private void MarkSingleNodesByFilter(DepartmentNodeViewModel parent)
        {
            foreach (DepartmentNodeViewModel child in parent.Childs) {
                bool visibleByDate = true;
                bool visibleByCaption = true;
                int year;
                // An unparsable or non-positive year in the box turns the date filter off.
                if (int.TryParse(yearTextBox.Text, out year) && year > 0) {
                    var dateFrom = new DateTime(year, 1, 1);
                    var dateTo = new DateTime(year, 12, 31);
                    // A missing start or end date counts as unbounded, and a department is kept
                    // when its span overlaps the year. For year Y, it is hidden if it ends before
                    // 1 January of Y or starts after midnight opening 31 December of Y.
                    if ((!child.Source.START_DATE.HasValue || child.Source.START_DATE <= dateTo) &&
                        (!child.Source.END_DATE.HasValue || child.Source.END_DATE >= dateFrom)) {
                        visibleByDate = true;
                    }
                    else {
                        visibleByDate = false;
                    }
                }
                // Case-insensitive substring match on the caption; an empty filter keeps every
                // node.
                if (!string.IsNullOrEmpty(filterTextBox.Text)) {
                    if (child.Caption.IndexOf(filterTextBox.Text, StringComparison.OrdinalIgnoreCase) != -1) {
                        visibleByCaption = true;
                    }
                    else {
                        visibleByCaption = false;
                    }
                }
                // This flag ignores descendants; SetVisibleForParents later promotes ancestors of
                // visible nodes.
                child.Visible = visibleByCaption && visibleByDate;
                // Recurses into hidden nodes too, so each descendant is marked by its own match.
                MarkSingleNodesByFilter(child);
            }
        }

        private void SetVisibleForParents(DepartmentNodeViewModel rootNode)
        {
            List<DepartmentNodeViewModel> lastNodes = rootNode.GetLastNodes();
            foreach (DepartmentNodeViewModel lastNode in lastNodes) {
                SetVisibleToParents(lastNode);
            }
        }

        private void SetVisibleToParents(DepartmentNodeViewModel node)
        {
            // Walks up to the root. A visible node makes its parent visible, and that parent then
            // does the same for its own parent, so every ancestor of a visible node ends up
            // visible.
            if (node.Visible && node.ParentNode != null) {
                node.ParentNode.Visible = true;
            }
            if (node.ParentNode != null) {
                SetVisibleToParents(node.ParentNode);
            }
        }

        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the dialog still closes with true and SelectedDepartment
            // keeps its earlier value, null on the first accept.
            var selectedObject = departmentsTreeView.SelectedItem as DepartmentNodeViewModel;
            if (selectedObject != null) {
                // A department without EST_PRAVO keeps the dialog open with a warning asking for
                // another department.
                if (!selectedObject.EST_PRAVO) {
                    System.Windows.MessageBox.Show(
                        "У пользователя в СЭД отсутствует право 'Опись дел' в картотеке выбранного подразделения. Выберите другое подразделение.",
                        "Проверка",
                        System.Windows.MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    return;
                }
                SelectedDepartment = selectedObject.Source;
            }
            DialogResult = true;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// SelectedYear and the box are decremented separately: the box goes down from whatever
        /// year it shows and is left unchanged if it doesn't parse.
        /// </summary>
        private void btYearDecrease_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedYear > 2000) {
                SelectedYear--;
                string dueForSelect = string.Empty;
                if (int.TryParse(yearTextBox.Text, out int year))
                    yearTextBox.Text = Convert.ToString(year - 1);
                // The Due is captured before the rebuild, because the rebuild replaces every node.
                if (departmentsTreeView.SelectedItem is DepartmentNodeViewModel deptmodel) {
                    dueForSelect = deptmodel.Due;
                }
                CreateHierarchy();
                // Reselection checks against the new SelectedYear, so a department starting after
                // it stays unselected.
                SelectDepartment(dueForSelect);
            }
        }

        private void btYearIncrease_Click(object sender, RoutedEventArgs e)
        {
            // The upper bound is the current calendar year; here the box is set from SelectedYear.
            if (SelectedYear < DateTime.Now.Year) {
                SelectedYear++;
                string dueForSelect = string.Empty;
                yearTextBox.Text = Convert.ToString(SelectedYear);
                if (departmentsTreeView.SelectedItem is DepartmentNodeViewModel deptmodel) {
                    dueForSelect = deptmodel.Due;
                }
                CreateHierarchy();
                SelectDepartment(dueForSelect);
            }
        }

        private void CaptionFind_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke rebuilds the full tree and does not restore the selection.
            CreateHierarchy();
        }

        private void showLogicallyDeletedComboBox_Click(object sender, RoutedEventArgs e)
        {
            CreateHierarchy();
        }

        private void filterButton_Click(object sender, RoutedEventArgs e)
        {
            // Clears the caption filter and rebuilds without restoring the selection.
            filterTextBox.Text = "";
            CreateHierarchy();
        }

        /// <summary>
        /// Searches only top-level items and their direct children, so deeper departments are never
        /// reselected. A top-level item is compared whether or not it has children.
        /// </summary>
        private void SelectDepartment(string depDue)
        {
            // Clearing first leaves at most one searched node selected.
            ClearSelectedItem();
            foreach (DepartmentNodeViewModel baseDep in departmentsTreeView.Items) {
                if (baseDep.Childs.Count > 0) {
                    // Childs also holds nodes hidden by the filters, so a match may be a node that
                    // is out of view.
                    foreach (DepartmentNodeViewModel dep in baseDep.Childs) {
                        // A match starting after SelectedYear is skipped, and the search goes on.
                        if (depDue == dep.Due &&
                            CheckStartDate(dep, SelectedYear)) {
                            dep.Selected = true;
                            return;
                        }
                    }
                }
                if (depDue == baseDep.Due &&
                    CheckStartDate(baseDep, SelectedYear)) {
                    baseDep.Selected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Only the start year is tested, never the end date. A node with no start date passes, and
        /// for year 2020 a node starting in 2021 fails.
        /// </summary>
        private bool CheckStartDate(DepartmentNodeViewModel node, int year)
        {
            if (!node.Source.START_DATE.HasValue) {
                return true;
            }
            if (node.Source.START_DATE.Value.Year > year) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Covers the same two levels that SelectDepartment searches; deeper nodes keep their
        /// Selected flag.
        /// </summary>
        private void ClearSelectedItem()
        {
            foreach (DepartmentNodeViewModel mainDep in departmentsTreeView.Items) {
                if (mainDep.Childs.Count > 0) {
                    foreach (DepartmentNodeViewModel dep in mainDep.Childs) {
                        dep.Selected = false;
                    }
                }
                mainDep.Selected = false;
            }
        }
    }
}
