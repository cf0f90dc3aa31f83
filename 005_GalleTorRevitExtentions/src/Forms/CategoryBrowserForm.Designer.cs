namespace GalleTor.Revit.Extentions.Forms
{
    partial class CategoryBrowserForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.treeViewTypes = new System.Windows.Forms.TreeView();
            this.checkBoxKeepOldDimensions = new System.Windows.Forms.CheckBox();
            this.groupBoxTypeNaming = new System.Windows.Forms.GroupBox();
            this.labelTypeName = new System.Windows.Forms.Label();
            this.textBoxTypeName = new System.Windows.Forms.TextBox();
            this.labelSeparator = new System.Windows.Forms.Label();
            this.textBoxSeparator = new System.Windows.Forms.TextBox();
            this.labelSuffix = new System.Windows.Forms.Label();
            this.textBoxSuffix = new System.Windows.Forms.TextBox();
            this.buttonTypeNameConfiguration = new System.Windows.Forms.Button();
            this.buttonEditFamilySet = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBoxTypeNaming.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewTypes
            // 
            this.treeViewTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewTypes.HideSelection = false;
            this.treeViewTypes.Location = new System.Drawing.Point(12, 12);
            this.treeViewTypes.Name = "treeViewTypes";
            this.treeViewTypes.Size = new System.Drawing.Size(360, 280);
            this.treeViewTypes.TabIndex = 0;
            // 
            // checkBoxKeepOldDimensions
            // 
            this.checkBoxKeepOldDimensions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxKeepOldDimensions.AutoSize = true;
            this.checkBoxKeepOldDimensions.Location = new System.Drawing.Point(12, 300);
            this.checkBoxKeepOldDimensions.Name = "checkBoxKeepOldDimensions";
            this.checkBoxKeepOldDimensions.Size = new System.Drawing.Size(127, 17);
            this.checkBoxKeepOldDimensions.TabIndex = 1;
            this.checkBoxKeepOldDimensions.Text = "Keep old dimensions";
            this.checkBoxKeepOldDimensions.UseVisualStyleBackColor = true;
            // 
            // groupBoxTypeNaming
            // 
            this.groupBoxTypeNaming.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTypeNaming.Controls.Add(this.labelTypeName);
            this.groupBoxTypeNaming.Controls.Add(this.textBoxTypeName);
            this.groupBoxTypeNaming.Controls.Add(this.labelSeparator);
            this.groupBoxTypeNaming.Controls.Add(this.textBoxSeparator);
            this.groupBoxTypeNaming.Controls.Add(this.labelSuffix);
            this.groupBoxTypeNaming.Controls.Add(this.textBoxSuffix);
            this.groupBoxTypeNaming.Location = new System.Drawing.Point(12, 323);
            this.groupBoxTypeNaming.Name = "groupBoxTypeNaming";
            this.groupBoxTypeNaming.Size = new System.Drawing.Size(360, 50);
            this.groupBoxTypeNaming.TabIndex = 2;
            this.groupBoxTypeNaming.TabStop = false;
            this.groupBoxTypeNaming.Text = "New type name";
            this.groupBoxTypeNaming.Visible = false;
            // 
            // labelTypeName
            // 
            this.labelTypeName.AutoSize = true;
            this.labelTypeName.Location = new System.Drawing.Point(6, 22);
            this.labelTypeName.Name = "labelTypeName";
            this.labelTypeName.Size = new System.Drawing.Size(35, 13);
            this.labelTypeName.Text = "Name";
            // 
            // textBoxTypeName
            // 
            this.textBoxTypeName.Location = new System.Drawing.Point(47, 19);
            this.textBoxTypeName.Name = "textBoxTypeName";
            this.textBoxTypeName.Size = new System.Drawing.Size(90, 20);
            this.textBoxTypeName.TabIndex = 0;
            // 
            // labelSeparator
            // 
            this.labelSeparator.AutoSize = true;
            this.labelSeparator.Location = new System.Drawing.Point(143, 22);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(53, 13);
            this.labelSeparator.Text = "Separator";
            // 
            // textBoxSeparator
            // 
            this.textBoxSeparator.Location = new System.Drawing.Point(202, 19);
            this.textBoxSeparator.Name = "textBoxSeparator";
            this.textBoxSeparator.Size = new System.Drawing.Size(30, 20);
            this.textBoxSeparator.TabIndex = 1;
            this.textBoxSeparator.Text = " ";
            // 
            // labelSuffix
            // 
            this.labelSuffix.AutoSize = true;
            this.labelSuffix.Location = new System.Drawing.Point(238, 22);
            this.labelSuffix.Name = "labelSuffix";
            this.labelSuffix.Size = new System.Drawing.Size(33, 13);
            this.labelSuffix.Text = "Suffix";
            // 
            // textBoxSuffix
            // 
            this.textBoxSuffix.Location = new System.Drawing.Point(277, 19);
            this.textBoxSuffix.Name = "textBoxSuffix";
            this.textBoxSuffix.Size = new System.Drawing.Size(77, 20);
            this.textBoxSuffix.TabIndex = 2;
            // 
            // buttonTypeNameConfiguration
            // 
            this.buttonTypeNameConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonTypeNameConfiguration.Location = new System.Drawing.Point(12, 382);
            this.buttonTypeNameConfiguration.Name = "buttonTypeNameConfiguration";
            this.buttonTypeNameConfiguration.Size = new System.Drawing.Size(90, 23);
            this.buttonTypeNameConfiguration.TabIndex = 3;
            this.buttonTypeNameConfiguration.Text = "Type Name...";
            this.buttonTypeNameConfiguration.UseVisualStyleBackColor = true;
            this.buttonTypeNameConfiguration.Visible = false;
            this.buttonTypeNameConfiguration.Click += new System.EventHandler(this.buttonTypeNameConfiguration_Click);
            // 
            // buttonEditFamilySet
            // 
            this.buttonEditFamilySet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonEditFamilySet.Location = new System.Drawing.Point(108, 382);
            this.buttonEditFamilySet.Name = "buttonEditFamilySet";
            this.buttonEditFamilySet.Size = new System.Drawing.Size(90, 23);
            this.buttonEditFamilySet.TabIndex = 4;
            this.buttonEditFamilySet.Text = "Load Family...";
            this.buttonEditFamilySet.UseVisualStyleBackColor = true;
            this.buttonEditFamilySet.Click += new System.EventHandler(this.buttonEditFamilySet_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(216, 382);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(297, 382);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 6;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // CategoryBrowserForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(384, 417);
            this.Controls.Add(this.treeViewTypes);
            this.Controls.Add(this.checkBoxKeepOldDimensions);
            this.Controls.Add(this.groupBoxTypeNaming);
            this.Controls.Add(this.buttonTypeNameConfiguration);
            this.Controls.Add(this.buttonEditFamilySet);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonClose);
            this.MinimizeBox = false;
            this.Name = "CategoryBrowserForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.groupBoxTypeNaming.ResumeLayout(false);
            this.groupBoxTypeNaming.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TreeView treeViewTypes;
        private System.Windows.Forms.CheckBox checkBoxKeepOldDimensions;
        private System.Windows.Forms.GroupBox groupBoxTypeNaming;
        private System.Windows.Forms.Label labelTypeName;
        private System.Windows.Forms.TextBox textBoxTypeName;
        private System.Windows.Forms.Label labelSeparator;
        private System.Windows.Forms.TextBox textBoxSeparator;
        private System.Windows.Forms.Label labelSuffix;
        private System.Windows.Forms.TextBox textBoxSuffix;
        private System.Windows.Forms.Button buttonTypeNameConfiguration;
        private System.Windows.Forms.Button buttonEditFamilySet;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonClose;
    }
}
