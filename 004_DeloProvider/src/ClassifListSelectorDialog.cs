/*
 * Lets the user pick one classifier item from a modal list. The constructor stores the items and
 * the display member name. Load binds them to the list box, and FormClosing copies the highlighted
 * item into SelectedItem only when the dialog closes with OK. Callers therefore read SelectedItem
 * after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DeloProvider
{
    public class ClassifListSelectorDialog : Form
    {
        private readonly IClassifList[] _items; 
        private string _displayMember;

        private Button cancelButton;
        private Button acceptButton;
        private ListBox mainLB;

        public IClassifList SelectedItem { get; private set; }

        private IContainer components = null;

        internal ClassifListSelectorDialog(IClassifList[] items, string displayMember)
        {
            InitializeComponent();
            _items = items;
            _displayMember = displayMember;
        }

        private void ClassifListSelectorDialog_Load(object sender, EventArgs e)
        {
            mainLB.DataSource = _items;
            mainLB.DisplayMember = _displayMember;
        }

        private void ClassifListSelectorDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any other dialog result leaves SelectedItem unchanged, which is null on a freshly
            // created dialog.
            if (DialogResult == DialogResult.OK)
                SelectedItem = (IClassifList)mainLB.SelectedItem;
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
            mainLB = new ListBox();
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
            acceptButton.Location = new Point(328, 448);
            acceptButton.Name = "acceptButton";
            acceptButton.Size = new Size(80, 24);
            acceptButton.TabIndex = 1;
            acceptButton.Text = "Готово";
            acceptButton.UseVisualStyleBackColor = true;

            mainLB.FormattingEnabled = true;
            mainLB.HorizontalScrollbar = true;
            mainLB.IntegralHeight = false;
            mainLB.ItemHeight = 15;
            mainLB.Location = new Point(8, 8);
            mainLB.Name = "mainLB";
            mainLB.ScrollAlwaysVisible = true;
            mainLB.Size = new Size(488, 432);
            mainLB.Sorted = true;
            mainLB.TabIndex = 0;

            AcceptButton = acceptButton;
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new Size(504, 481);
            Controls.Add(mainLB);
            Controls.Add(cancelButton);
            Controls.Add(acceptButton);
            Font = new Font("Segoe UI", 9f);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ClassifListSelectorDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Выбор из справочника";
            FormClosing += ClassifListSelectorDialog_FormClosing;
            Load += ClassifListSelectorDialog_Load;
            ResumeLayout(false);
        }
    }
}
