/*
 * Lets the user pick one nomenclature case from cases grouped under a department tree. Each
 * department carries its own NomenclList. FillTree rebuilds the whole tree on Load and whenever
 * the show-deleted checkbox changes, nesting departments by ISN_HIGH_NODE and adding each case as
 * a blue tagged node after the sub-departments. Only case nodes carry a Tag, so only they enable
 * OK. The FormClosing handler then stores the chosen case in SelectedNomenclature or cancels the
 * close.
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
    /// Выбор дела номенклатуры: дерево подразделений, у каждого его дела ("@" - электронное дело).
    /// Удалённые подразделения показываются только при отмеченном флажке.
    /// </summary>
    public class NomenklSelectorDialog : Form
    {
        private readonly DepartmentModelSS[] _deps;

        private Button cancelButton;
        private Button acceptButton;
        private CheckBox showDeletedCB;
        private TreeView mainTV;

        public NomenclModel SelectedNomenclature { get; private set; }

        private IContainer components = null;

        internal NomenklSelectorDialog(DepartmentModelSS[] deps)
        {
            InitializeComponent();
            _deps = deps;
        }

        /// <summary>
        /// Clears the tree before rebuilding, so the previous nodes and selection are dropped.
        /// BeginUpdate and EndUpdate hold off redrawing until the tree is complete.
        /// </summary>
        private void FillTree()
        {
            mainTV.BeginUpdate();
            mainTV.Nodes.Clear();
            // Корневые - подразделения, родителя которых нет в списке.
            var isns = new HashSet<int>(_deps.Select(x => x.ISN_NODE));
            // A department whose ISN_HIGH_NODE equals its own ISN_NODE fails this test, and the
            // child filter also excludes it, so it is not shown.
            FillTree(mainTV.Nodes, _deps.Where(x => !isns.Contains(x.ISN_HIGH_NODE)));
            mainTV.EndUpdate();
        }

        private void FillTree(TreeNodeCollection nodes, IEnumerable<DepartmentModelSS> deps)
        {
            foreach (var dep in deps)
            {
                // Skipping a deleted department also hides its whole subtree and its cases,
                // including ones that are not deleted.
                if (dep.DELETED && !showDeletedCB.Checked)
                    continue;
                TreeNode node = nodes.Add(dep.CLASSIF_NAME);
                node.ForeColor = dep.DELETED ? Color.Gray : Color.Black;
                // Sub-departments are looked up only when HasChild is set, so a department without
                // that flag shows only its cases.
                if (dep.HasChild)
                    FillTree(node.Nodes, _deps.Where(x => x.ISN_HIGH_NODE == dep.ISN_NODE && x.ISN_NODE != dep.ISN_NODE));
                foreach (var nom in dep.NomenclList)
                {
                    // The label joins E_Symbol, NOM_NUMBER, CLASSIF_NAME and YEAR_NUMBER, for
                    // example "@ 01-05 Orders (2020)".
                    TreeNode nomNode = node.Nodes.Add(nom.E_Symbol + " " + nom.NOM_NUMBER + " " + nom.CLASSIF_NAME + " (" + nom.YEAR_NUMBER + ")");
                    nomNode.ForeColor = Color.Blue;
                    nomNode.Tag = nom;
                }
            }
        }

        private void NomenklSelectorDialog_Load(object sender, EventArgs e)
        {
            FillTree();
        }

        private void showDeletedCB_CheckedChanged(object sender, EventArgs e)
        {
            FillTree();
        }

        private void mainTV_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Department nodes have no Tag, so selecting one disables OK.
            acceptButton.Enabled = e.Node?.Tag is NomenclModel;
        }

        private void NomenklSelectorDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // SelectedNomenclature is set only when the dialog closes with OK on a case.
            if (DialogResult == DialogResult.OK)
            {
                // Closing in any other way leaves SelectedNomenclature null.
                if (mainTV.SelectedNode?.Tag is NomenclModel nom)
                    SelectedNomenclature = nom;
                else
                {
                    EdMessa.ShowStop("Необходимо выбрать дело", "Стоп");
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
            showDeletedCB = new CheckBox();
            mainTV = new TreeView();
            SuspendLayout();

            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(416, 448);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(80, 24);
            cancelButton.TabIndex = 3;
            cancelButton.Text = "Отмена";
            cancelButton.UseVisualStyleBackColor = true;

            acceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            acceptButton.DialogResult = DialogResult.OK;
            acceptButton.Enabled = false;
            acceptButton.Location = new Point(328, 448);
            acceptButton.Name = "acceptButton";
            acceptButton.Size = new Size(80, 24);
            acceptButton.TabIndex = 2;
            acceptButton.Text = "Готово";
            acceptButton.UseVisualStyleBackColor = true;

            showDeletedCB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            showDeletedCB.AutoSize = true;
            showDeletedCB.Location = new Point(8, 451);
            showDeletedCB.Name = "showDeletedCB";
            showDeletedCB.TabIndex = 1;
            showDeletedCB.Text = "Показывать удаленные подразделения";
            showDeletedCB.UseVisualStyleBackColor = true;
            showDeletedCB.CheckedChanged += showDeletedCB_CheckedChanged;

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
            Controls.Add(showDeletedCB);
            Controls.Add(cancelButton);
            Controls.Add(acceptButton);
            Font = new Font("Segoe UI", 9f);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NomenklSelectorDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Выбор дела";
            FormClosing += NomenklSelectorDialog_FormClosing;
            Load += NomenklSelectorDialog_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
