/*
 * A modal dialog for picking one AtrCert. The upper list shows each certificate's serial and
 * validity dates. Selecting a row fills the lower list with that certificate's attributes, sorted
 * by key. The OK button is enabled only when exactly one row is selected. After the dialog closes,
 * SelectedCert returns the chosen item, read from the row's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using CryptProvider.Avest;
using CryptProvider.Extensions;

namespace CryptProvider
{
  public class SelectAtrCertDialog : Form
  {
    readonly List<AtrCert> _certs;

    /// <summary>
    /// Returns null when no row is selected, so callers must check it even after OK.
    /// </summary>
    public AtrCert SelectedCert
    {
      get
      {
        if (this.lv1.SelectedItems.Count > 0)
        {
          return (AtrCert)lv1.SelectedItems[0].Tag;
        }
        return null;
      }
    }
    
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private System.Windows.Forms.ListView lv2;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Button button2;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.ListView lv1;
    private System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.ColumnHeader columnHeader4;
    private System.Windows.Forms.ColumnHeader columnHeader5;

    //==================================================
    public SelectAtrCertDialog(List<AtrCert> certs)
    {
      InitializeComponent();
      // The list is only stored here. Rows are built from it later, in the Load handler.
      _certs = certs;
    }
    //==================================================
    private void FillCerts()
    {
      foreach (AtrCert c in _certs)
      {
        ListViewItem item = new ListViewItem();
        item.Tag = c;
        item.Text = c.SerialNumber;
        item.SubItems.Add(c.ValidFrom.ToString());
        item.SubItems.Add(c.ValidUntil.ToString());
        lv1.Items.Add(item);
      }
      // Selecting the first row raises SelectedIndexChanged. That fills the attribute list and
      // enables the OK button without any click.
      if (lv1.Items.Count > 0)
      {
        lv1.Items[0].Selected = true;
        lv1.Items[0].Focused = true;
      }
    }
    //==================================================
    private void FillAttribCerts(AtrCert cert)
    {
      // Cleared first, so each selection shows only the newly chosen certificate's attributes.
      lv2.Items.Clear();
      foreach (var x in cert.Items.OrderBy((KeyValuePair<string, string> x) => x.Key))
      {
        ListViewItem item = new ListViewItem();
        item.Text = x.Key;
        item.SubItems.Add(x.Value);
        lv2.Items.Add(item);
      }
    }
    private void SelectAtrCertDialog_Load(object sender, EventArgs e)
    {
      // Runs on Load because Enhance reads the list view handles, and the rows are filled
      // afterwards.
      lv1.Enhance();
      lv2.Enhance();
      FillCerts();
    }
    private void lv1_SelectedIndexChanged(object sender, EventArgs e)
    {
      // MultiSelect is off, so this is false only while nothing is selected. It then keeps OK
      // disabled.
      button1.Enabled = lv1.SelectedItems.Count == 1;
      if (lv1.SelectedItems.Count > 0)
      {
        // The Tag was set to the AtrCert in FillCerts, so the cast always matches rows added
        // there.
        AtrCert item = (AtrCert)lv1.SelectedItems[0].Tag;
        FillAttribCerts(item);
      }
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // The controls are added to Controls and released through base.Dispose. components is null
      // unless the designer creates it.
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lv2 = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.button1 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      this.lv1 = new System.Windows.Forms.ListView();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.SuspendLayout();
      // 
      // lv2
      // 
      this.lv2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lv2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
      this.lv2.FullRowSelect = true;
      this.lv2.HideSelection = false;
      this.lv2.Location = new System.Drawing.Point(8, 112);
      this.lv2.MultiSelect = false;
      this.lv2.Name = "lv2";
      this.lv2.Size = new System.Drawing.Size(456, 328);
      this.lv2.TabIndex = 1;
      this.lv2.UseCompatibleStateImageBehavior = false;
      this.lv2.View = System.Windows.Forms.View.Details;
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Атрибут";
      this.columnHeader1.Width = 210;
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Значение";
      this.columnHeader2.Width = 210;
      // 
      // button1
      // 
      this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.button1.Enabled = false;
      this.button1.Location = new System.Drawing.Point(280, 448);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(72, 24);
      this.button1.TabIndex = 2;
      this.button1.Text = "Выбрать";
      this.button1.UseVisualStyleBackColor = true;
      // 
      // button2
      // 
      this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.button2.Location = new System.Drawing.Point(360, 448);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(104, 24);
      this.button2.TabIndex = 3;
      this.button2.Text = "Не добавлять";
      this.button2.UseVisualStyleBackColor = true;
      // 
      // lv1
      // 
      this.lv1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lv1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
      this.lv1.FullRowSelect = true;
      this.lv1.HideSelection = false;
      this.lv1.Location = new System.Drawing.Point(8, 8);
      this.lv1.MultiSelect = false;
      this.lv1.Name = "lv1";
      this.lv1.Size = new System.Drawing.Size(456, 96);
      this.lv1.TabIndex = 0;
      this.lv1.UseCompatibleStateImageBehavior = false;
      this.lv1.View = System.Windows.Forms.View.Details;
      this.lv1.SelectedIndexChanged += new System.EventHandler(this.lv1_SelectedIndexChanged);
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "Серийный номер";
      this.columnHeader3.Width = 180;
      // 
      // columnHeader4
      // 
      this.columnHeader4.Text = "Действителен с";
      this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.columnHeader4.Width = 120;
      // 
      // columnHeader5
      // 
      this.columnHeader5.Text = "Действителен по";
      this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.columnHeader5.Width = 120;
      // 
      // SelectAtrCertDialog
      // 
      this.AcceptButton = this.button1;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.button2;
      this.ClientSize = new System.Drawing.Size(472, 481);
      this.Controls.Add(this.lv1);
      this.Controls.Add(this.button2);
      this.Controls.Add(this.button1);
      this.Controls.Add(this.lv2);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectAtrCertDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Выбор атрибутного сертификата";
      this.Load += new System.EventHandler(this.SelectAtrCertDialog_Load);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
