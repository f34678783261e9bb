/*
 * Shows a modal tree of rubrics read from the rubric_cl table and hands back the one the user
 * picks. On Load, FillTree reads every row except the one whose due is '0.' into _allRubrics and
 * then builds the tree recursively from parent links, ordering siblings by weight. The selection
 * kind given to the constructor decides which nodes enable OK after each selection. FormClosing
 * copies the selected node's rubric into SelectedRubric, or keeps the dialog open if no rubric is
 * selected.
 */
using EdExtensions;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DeloProvider
{
	public class RubricSelectorDialog : Form
	{
		/// <summary>
		/// Filled once in FillTree; the recursive overload searches the whole array for the
		/// children of each node.
		/// </summary>
		private RubricViewModel[] _allRubrics;
		private readonly TreeNodeSelectionKind _selectionKind;

		private Button acceptButton;
		private Button cancelButton;
		private TextBox textBox1;
		private Controls.TreeViewCustom treeViewCustom1;
		private ImageList imageList1;
		private ToolTip toolTip1;

		private IContainer components = null;

		public RubricViewModel SelectedRubric { get; private set; }

		public RubricSelectorDialog(TreeNodeSelectionKind selectionKind)
		{
			InitializeComponent();

			_selectionKind = selectionKind;

			switch (selectionKind)
			{
				case TreeNodeSelectionKind.Any:
					this.Text = "Выбор рубрики";
					break;

				case TreeNodeSelectionKind.Tree:
					this.Text = "Выбор рубрики из узлов";
					break;

				case TreeNodeSelectionKind.Leaf:
					this.Text = "Выбор рубрики из конечных элементов";
					break;
			}
		}

		private void FillTree()
		{
			var dt = SqlQueries.ExecQuery(
				"select isn_node, isn_high_node, due, is_node, classif_name, weight, rubric_code from rubric_cl where due <> '0.'",
				"FillTree");

			_allRubrics = new RubricViewModel[dt.Rows.Count];
			for (var i = 0; i < dt.Rows.Count; i++)
			{
				var row = dt.Rows[i];

				var rubricViewModel = new RubricViewModel();
				rubricViewModel.Isn = Convert.ToInt32(row["isn_node"]);
				rubricViewModel.IsnParent = Convert.ToInt32(row["isn_high_node"]);
				rubricViewModel.Due = Convert.ToString(row["due"]).Trim();
				rubricViewModel.IsLeaf = Convert.ToBoolean(row["is_node"]);
				rubricViewModel.Name = Convert.ToString(row["classif_name"])?.Trim();
				rubricViewModel.Weight = Convert.ToInt32(row["weight"]);
				rubricViewModel.Code = Convert.ToString(row["rubric_code"]).Trim();

				_allRubrics[i] = rubricViewModel;
			}

			// Top-level rubrics are those whose isn_high_node is 0.
			var topRubrics = _allRubrics.Where(x => x.IsnParent == 0).OrderBy(x => x.Weight).ToArray();
			FillTree(null, topRubrics);

			treeViewCustom1.SelectFirst();
		}

		private void FillTree(TreeNode rootNode, RubricViewModel[] rubrics)
		{
			foreach (var rubric in rubrics)
			{
				var node = new TreeNode(rubric.Name);
				node.Name = rubric.Name;
				// Leaves get image index 1 and blue text, other nodes get index 0 and black text.
				node.ImageIndex = rubric.IsLeaf ? 1 : 0;
				node.SelectedImageIndex = rubric.IsLeaf ? 1 : 0;
				node.ForeColor = rubric.IsLeaf ? Color.Blue : Color.Black;
				node.Tag = rubric;

				// Each node rescans all rubrics for its children. A node's children are added to
				// it before the node itself is attached to its parent.
				var childRubrics = _allRubrics.Where(x => x.IsnParent == rubric.Isn).OrderBy(x => x.Weight).ToArray();
				if (childRubrics.Length != 0)
					FillTree(node, childRubrics);

				// A null rootNode means the rubrics go at the top level of the tree view.
				if (rootNode == null)
					treeViewCustom1.Nodes.Add(node);
				else
					rootNode.Nodes.Add(node);
			}
		}

		private void RubricSelectorDialog_Load(object sender, EventArgs e)
		{
			FillTree();
		}

		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			treeViewCustom1.FindNodes(textBox1.Text);
		}

		private void RubricSelectorDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only an OK close is checked; a Cancel close leaves SelectedRubric unchanged.
			if (this.DialogResult == DialogResult.OK)
			{
				if (treeViewCustom1.SelectedNode?.Tag is RubricViewModel rubricViewModel)
				{
					this.SelectedRubric = rubricViewModel;
				}
				else
				{
					EdMessa.ShowStop("Необходимо выбрать рубрику", "Стоп");
					// Cancelling the close keeps the dialog open after the stop message.
					e.Cancel = true;
				}
			}
		}

		private void treeViewCustom1_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Example: with Leaf kind, selecting a rubric whose IsLeaf is false disables OK; a
			// node without a RubricViewModel tag disables it in every mode.
			if (treeViewCustom1.SelectedNode?.Tag is RubricViewModel rubricViewModel)
			{
				switch (_selectionKind)
				{
					case TreeNodeSelectionKind.Any:
						acceptButton.Enabled = true;
						break;

					case TreeNodeSelectionKind.Tree:
						acceptButton.Enabled = !rubricViewModel.IsLeaf;
						break;

					case TreeNodeSelectionKind.Leaf:
						acceptButton.Enabled = rubricViewModel.IsLeaf;
						break;
				}
			}
			else
			{
				acceptButton.Enabled = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			var resources = new ComponentResourceManager(typeof(RubricSelectorDialog));
			this.acceptButton = new Button();
			this.cancelButton = new Button();
			this.textBox1 = new TextBox();
			this.imageList1 = new ImageList(this.components);
			this.toolTip1 = new ToolTip(this.components);
			this.treeViewCustom1 = new Controls.TreeViewCustom();
			this.SuspendLayout();
			// 
			// acceptButton
			// 
			this.acceptButton.DialogResult = DialogResult.OK;
			this.acceptButton.Location = new Point(336, 480);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new Size(72, 24);
			this.acceptButton.TabIndex = 2;
			this.acceptButton.Text = "OK";
			this.acceptButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(416, 480);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(72, 24);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// textBox1
			// 
			this.textBox1.Location = new Point(8, 8);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new Size(480, 23);
			this.textBox1.TabIndex = 0;
			this.toolTip1.SetToolTip(this.textBox1, "Поиск");
			this.textBox1.TextChanged += new EventHandler(this.textBox1_TextChanged);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
			this.imageList1.TransparentColor = Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "Folder_16x16.png");
			this.imageList1.Images.SetKeyName(1, "Document_16x.png");
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 100;
			this.toolTip1.IsBalloon = true;
			this.toolTip1.ShowAlways = true;
			this.toolTip1.UseAnimation = false;
			this.toolTip1.UseFading = false;
			// 
			// treeViewCustom1
			// 
			this.treeViewCustom1.HideSelection = false;
			this.treeViewCustom1.ImageIndex = 0;
			this.treeViewCustom1.ImageList = this.imageList1;
			this.treeViewCustom1.Location = new Point(8, 40);
			this.treeViewCustom1.Name = "treeViewCustom1";
			this.treeViewCustom1.SelectedImageIndex = 0;
			this.treeViewCustom1.Size = new Size(480, 432);
			this.treeViewCustom1.TabIndex = 1;
			this.treeViewCustom1.AfterSelect += new TreeViewEventHandler(this.treeViewCustom1_AfterSelect);
			// 
			// RubricSelectorDialog
			// 
			this.AcceptButton = this.acceptButton;
			this.AutoScaleDimensions = new SizeF(7F, 15F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(496, 513);
			this.Controls.Add(this.treeViewCustom1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.acceptButton);
			this.Font = new Font("Segoe UI", 9F);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RubricSelectorDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Выбор ";
			this.FormClosing += new FormClosingEventHandler(this.RubricSelectorDialog_FormClosing);
			this.Load += new EventHandler(this.RubricSelectorDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
