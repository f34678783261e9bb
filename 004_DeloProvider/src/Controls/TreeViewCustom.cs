using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeloProvider.Controls
{
    /// <summary>
    /// Дерево с поиском узлов по тексту.
    /// </summary>
    public class TreeViewCustom : TreeView
    {
        /// <summary>
        /// Подсвечивает узлы, текст которых содержит text (без учёта регистра), и выбирает первый
        /// из них; пустой text снимает подсветку.
        /// </summary>
        public void FindNodes(string text)
        {
            TreeNode first = null;
            BeginUpdate();
            foreach (TreeNode node in Nodes)
                Mark(node, text, ref first);
            EndUpdate();
            if (first != null)
            {
                SelectedNode = first;
                first.EnsureVisible();
            }
        }

        private static void Mark(TreeNode node, string text, ref TreeNode first)
        {
            bool found = !string.IsNullOrEmpty(text) && node.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            node.BackColor = found ? Color.Yellow : Color.Empty;
            if (found && first == null)
                first = node;
            foreach (TreeNode child in node.Nodes)
                Mark(child, text, ref first);
        }

        /// <summary>
        /// Выбирает первый узел верхнего уровня, если он есть.
        /// </summary>
        public void SelectFirst()
        {
            if (Nodes.Count > 0)
                SelectedNode = Nodes[0];
        }
    }
}
