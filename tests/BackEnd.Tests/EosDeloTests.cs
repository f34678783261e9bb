using System;
using MELVILIA.AIS.EosDelo;
using Xunit;

namespace BackEnd.Tests
{
    public class EosDeloTests
    {
        private static DepartmentModel Dep(string name, int isn, int parent, bool deleted = false) =>
            new DepartmentModel(name, isn, parent, "0." + isn + ".", new DateTime(2020, 1, 1), null, deleted, "0.", false, "И" + isn, 0);

        private static DepartmentNodeViewModel Add(DepartmentNodeViewModel parent, DepartmentModel source)
        {
            // As SelectDepartmentWindow.FillCompleteHierarchy builds its tree.
            var node = new DepartmentNodeViewModel(parent, source);
            node.FillBy(source);
            parent.Childs.Add(node);
            return node;
        }

        [Fact]
        public void DepartmentTree_FillByLastNodesAndVisibility()
        {
            var root = new DepartmentNodeViewModel(null, null) { Caption = "root", Due = "0.", Isn = 0, IsNode = true };
            var deps = new[] { Dep("Управление", 1, 0), Dep("Отдел кадров", 2, 1), Dep("Архив", 3, 0) };
            deps[1].EST_PRAVO = true;
            var top = Add(root, deps[0]);
            var hr = Add(top, deps[1]);
            var archive = Add(root, deps[2]);

            Assert.Equal(("Отдел кадров", "0.2.", 2, (int?)1, HierarchyItemKind.Вершина), (hr.Caption, hr.Due, hr.Isn, hr.IsnParent, hr.Kind));
            Assert.True(hr.EST_PRAVO);
            Assert.False(top.EST_PRAVO);
            Assert.False(root.EST_PRAVO);
            Assert.Equal(new[] { hr, archive }, root.GetLastNodes());

            // Only visible children are bound; a visible leaf under a hidden parent shows nothing
            // until the parent is lifted.
            hr.Visible = true;
            Assert.Empty(root.VisibleChilds);
            top.Visible = true;
            Assert.Equal(new[] { top }, root.VisibleChilds);
            Assert.Equal(new[] { hr }, top.VisibleChilds);
        }
    }
}
