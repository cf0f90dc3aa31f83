/*
 * Windows Forms user control with a "File :" label, a path field and a Browse button. The path
 * field is either a text box or a combo box placed in the same layout cell, and the combo box is
 * hidden by default. The Browse handler fills whichever of the two is visible.
 */
namespace GalleTor.Revit.Extentions.Common.Forms
{
    using System.ComponentModel;
    using System.Windows.Forms;

    using SelvaRa;

    using GalleTor.Revit.Extentions.Utilities;
    using System.IO;
    using System;

    public class UCFileBrowse : UserControl
    {
        /// <summary>
        /// Dialog filter in the "description|pattern" form, which callers can replace before Browse
        /// is clicked.
        /// </summary>
        public string Filter = "XML files (*.xml)|*.xml";

        public UCFileBrowse()
        {
            this.InitializeComponent();
            if (!this.DesignMode)
            {
                Localization.SetControlsText(this);
            }
        }

        /// <summary>
        /// The dialog starts from the current path. The field changes only when a path is returned
        /// and that file exists, so cancelling keeps the previous value.
        /// </summary>
        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            if (textBoxPath.Visible)
            {
                var p = BrowseUtilities.BrowseForFilePath(this.textBoxPath.Text.Trim(),
                    Filter,
                    false, true);
                if (!string.IsNullOrWhiteSpace(p) && File.Exists(p))
                {
                    this.textBoxPath.Text = p;
                }
            }
            if (comboBoxPath.Visible)
            {
                var p = BrowseUtilities.BrowseForFilePath(this.comboBoxPath.SelectedText.Trim(),
                    Filter,
                    false, true);
                if (!string.IsNullOrWhiteSpace(p) && File.Exists(p))
                {
                    // A chosen path is added to the list only once and is then selected.
                    if (!this.comboBoxPath.Items.Contains(p))
                        this.comboBoxPath.Items.Add(p);
                    this.comboBoxPath.SelectedItem = p;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanelBrowsingControls = new TableLayoutPanel();
            this.labelFile = new Label();
            this.textBoxPath = new TextBox();
            this.buttonBrowse = new Button();
            this.comboBoxPath = new ComboBox();
            this.tableLayoutPanelBrowsingControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelBrowsingControls
            // 
            this.tableLayoutPanelBrowsingControls.AutoSize = true;
            this.tableLayoutPanelBrowsingControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelBrowsingControls.ColumnCount = 3;
            this.tableLayoutPanelBrowsingControls.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelBrowsingControls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelBrowsingControls.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelBrowsingControls.Controls.Add(this.labelFile, 0, 0);
            this.tableLayoutPanelBrowsingControls.Controls.Add(this.textBoxPath, 1, 0);
            this.tableLayoutPanelBrowsingControls.Controls.Add(this.comboBoxPath, 1, 0);
            this.tableLayoutPanelBrowsingControls.Controls.Add(this.buttonBrowse, 2, 0);
            this.tableLayoutPanelBrowsingControls.Dock = DockStyle.Fill;
            this.tableLayoutPanelBrowsingControls.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelBrowsingControls.Name = "tableLayoutPanelBrowsingControls";
            this.tableLayoutPanelBrowsingControls.RowCount = 1;
            this.tableLayoutPanelBrowsingControls.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelBrowsingControls.Size = new System.Drawing.Size(479, 29);
            this.tableLayoutPanelBrowsingControls.TabIndex = 0;
            // 
            // labelFile
            // 
            this.labelFile.Anchor = AnchorStyles.Left;
            this.labelFile.AutoSize = true;
            this.labelFile.Location = new System.Drawing.Point(3, 8);
            this.labelFile.Name = "labelFile";
            this.labelFile.Size = new System.Drawing.Size(29, 13);
            this.labelFile.TabIndex = 0;
            this.labelFile.Text = "File :";
            // 
            // textBoxPath
            // 
            this.textBoxPath.Anchor = ((AnchorStyles)(((AnchorStyles.Left | AnchorStyles.Right))));
            this.textBoxPath.Location = new System.Drawing.Point(38, 4);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.Size = new System.Drawing.Size(357, 20);
            this.textBoxPath.Text = "";
            this.textBoxPath.TabIndex = 1;
            // 
            // comboBoxPath
            // 
            this.comboBoxPath.Anchor = ((AnchorStyles)(((AnchorStyles.Left | AnchorStyles.Right))));
            this.comboBoxPath.Location = new System.Drawing.Point(38, 4);
            this.comboBoxPath.Name = "comboBoxPath";
            this.comboBoxPath.Size = new System.Drawing.Size(357, 20);
            this.comboBoxPath.Text = "";
            this.comboBoxPath.TabIndex = 1;
            this.comboBoxPath.Visible = false;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Anchor = AnchorStyles.Left;
            this.buttonBrowse.Location = new System.Drawing.Point(401, 3);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 2;
            this.buttonBrowse.Text = "Browse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += buttonBrowse_Click;
            // 
            // UCFileBrowse
            // 
            this.AutoScaleDimensions = ((System.Drawing.SizeF)(new System.Drawing.SizeF(6F, 13F)));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanelBrowsingControls);
            this.Name = "UCFileBrowse";
            this.Size = new System.Drawing.Size(479, 29);
            this.tableLayoutPanelBrowsingControls.ResumeLayout(false);
            this.tableLayoutPanelBrowsingControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        private IContainer components;
        private TableLayoutPanel tableLayoutPanelBrowsingControls;
        public Label labelFile;
        public TextBox textBoxPath;
        public Button buttonBrowse;
        /// <summary>
        /// Shares column 1 with textBoxPath, and its Visible setting decides which field the Browse
        /// handler updates.
        /// </summary>
        public ComboBox comboBoxPath;
    }
}
