/*
 * Lets the user pick one entry from a flat array of hierarchical reference items shown as a tree.
 * On Load the array is nested by parent ISN, with siblings sorted by name; expandable items are
 * drawn black and the others blue. Selecting a node enables OK only when the item passes the
 * item-type filter. On closing with OK the filter is checked again, and the item is stored in
 * SelectedItem or the close is cancelled with a stop message.
 */
using EdExtensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DeloProvider
{
    /// <summary>
    /// Выбор элемента иерархического справочника. itemType Leaf допускает только конечные элементы,
    /// Node - только вершины, All или null - любые.
    /// </summary>
    public class ClassifTreeSelectorDialog : Form
    {
        private readonly IClassifTree[] _items;
        private readonly ItemTypeKind? _itemType;

        private Button cancelButton;
        private Button acceptButton;
        private TreeView mainTV;

        public IClassifList SelectedItem { get; private set; }

        private IContainer components = null;

        internal ClassifTreeSelectorDialog(IClassifTree[] items, ItemTypeKind? itemType)
        {
            InitializeComponent();
            _items = items;
            _itemType = itemType;
        }

        private void ClassifTreeSelectorDialog_Load(object sender, EventArgs e)
        {
            // Корневые - элементы, родителя которых нет в списке (или родитель - сам элемент).
            var isns = new HashSet<int>(_items.Select(x => x.Isn));
            // A self-parented item counts as a root, and FillTree excludes it from its own
            // children so it is not nested under itself. For example, with {1, parent 0} and {2,
            // parent 1}, item 1 is a root because 0 is not in the set, and item 2 goes under it.
            FillTree(mainTV.Nodes, _items.Where(x => x.ParentIsn == x.Isn || !isns.Contains(x.ParentIsn)));
        }

        private void FillTree(TreeNodeCollection nodes, IEnumerable<IClassifTree> items)
        {
            foreach (var item in items.OrderBy(x => x.Name))
            {
                TreeNode node = nodes.Add(item.Name);
                node.Tag = item;
                node.ForeColor = item.IsExpandable ? Color.Black : Color.Blue;
                // Each level scans the whole _items array again. Items whose parent chain loops
                // without reaching a root are never added.
                FillTree(node.Nodes, _items.Where(x => x.ParentIsn == item.Isn && x.Isn != item.Isn));
            }
        }

        /// <summary>
        /// Any kind other than Leaf or Node, including null, allows every item.
        /// </summary>
        private bool IsAllowed(IClassifTree item)
        {
            switch (_itemType)
            {
                case ItemTypeKind.Leaf:
                    return !item.IsExpandable;
                case ItemTypeKind.Node:
                    return item.IsExpandable;
                default:
                    return true;
            }
        }

        private void mainTV_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Every node built by FillTree carries its item in Tag, so in practice only the filter
            // decides.
            acceptButton.Enabled = e.Node?.Tag is IClassifTree item && IsAllowed(item);
        }

        private void ClassifTreeSelectorDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // SelectedItem is set only when the dialog closes with OK on an allowed item.
            if (DialogResult == DialogResult.OK)
            {
                // Closing with Cancel, Escape or the window's close box gives a different
                // DialogResult and skips this block, so SelectedItem stays null.
                if (mainTV.SelectedNode?.Tag is IClassifTree item && IsAllowed(item))
                    SelectedItem = item;
                else
                {
                    EdMessa.ShowStop("Необходимо выбрать элемент справочника", "Стоп");
                    // Cancelling keeps the dialog open so the user can choose again.
                    e.Cancel = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            cancelButton = new Button();
            acceptButton = new Button();
            mainTV = new TreeView();
            SuspendLayout();

            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(416, 448);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(80, 24);
            cancelButton.TabIndex = 2;
            cancelButton.Text = "Отмена";
            cancelButton.UseVisualStyleBackColor = true;

            acceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            acceptButton.DialogResult = DialogResult.OK;
            acceptButton.Enabled = false;
            acceptButton.Location = new Point(328, 448);
            acceptButton.Name = "acceptButton";
            acceptButton.Size = new Size(80, 24);
            acceptButton.TabIndex = 1;
            acceptButton.Text = "Готово";
            acceptButton.UseVisualStyleBackColor = true;

            mainTV.HideSelection = false;
            mainTV.Location = new Point(8, 8);
            mainTV.Name = "mainTV";
            mainTV.Size = new Size(488, 432);
            mainTV.TabIndex = 0;
            mainTV.AfterSelect += mainTV_AfterSelect;

            AcceptButton = acceptButton;
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new Size(504, 481);
            Controls.Add(mainTV);
            Controls.Add(cancelButton);
            Controls.Add(acceptButton);
            Font = new Font("Segoe UI", 9f);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ClassifTreeSelectorDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Выбор из справочника";
            FormClosing += ClassifTreeSelectorDialog_FormClosing;
            Load += ClassifTreeSelectorDialog_Load;
            ResumeLayout(false);
        }
    }
}
