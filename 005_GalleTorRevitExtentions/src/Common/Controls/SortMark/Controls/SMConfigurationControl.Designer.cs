namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    public partial class SMConfigurationControl : global::System.Windows.Forms.UserControl
    {
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private System.ComponentModel.IContainer components;

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.FlowLayoutPanelMain = new global::System.Windows.Forms.FlowLayoutPanel();
            this.comboBoxConfigurations = new global::System.Windows.Forms.ComboBox();
            this.buttonSave = new global::System.Windows.Forms.Button();
            this.buttonSaveAs = new global::System.Windows.Forms.Button();
            this.buttonRename = new global::System.Windows.Forms.Button();
            this.buttonDelete = new global::System.Windows.Forms.Button();
            this.FlowLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // FlowLayoutPanelMain
            // 
            this.FlowLayoutPanelMain.AutoSize = true;
            this.FlowLayoutPanelMain.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.FlowLayoutPanelMain.Controls.Add(this.comboBoxConfigurations);
            this.FlowLayoutPanelMain.Controls.Add(this.buttonSave);
            this.FlowLayoutPanelMain.Controls.Add(this.buttonSaveAs);
            this.FlowLayoutPanelMain.Controls.Add(this.buttonRename);
            this.FlowLayoutPanelMain.Controls.Add(this.buttonDelete);
            this.FlowLayoutPanelMain.Location = new global::System.Drawing.Point(0, 0);
            this.FlowLayoutPanelMain.Margin = new global::System.Windows.Forms.Padding(0);
            this.FlowLayoutPanelMain.Name = "FlowLayoutPanelMain";
            this.FlowLayoutPanelMain.TabIndex = 0;
            this.FlowLayoutPanelMain.WrapContents = false;
            // 
            // comboBoxConfigurations
            // 
            this.comboBoxConfigurations.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConfigurations.Name = "comboBoxConfigurations";
            this.comboBoxConfigurations.Size = new global::System.Drawing.Size(250, 21);
            this.comboBoxConfigurations.TabIndex = 0;
            // 
            // buttonSave
            // 
            this.buttonSave.AutoSize = true;
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new global::System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 1;
            this.buttonSave.Text = "Save";
            // 
            // buttonSaveAs
            // 
            this.buttonSaveAs.AutoSize = true;
            this.buttonSaveAs.Name = "buttonSaveAs";
            this.buttonSaveAs.Size = new global::System.Drawing.Size(75, 23);
            this.buttonSaveAs.TabIndex = 2;
            this.buttonSaveAs.Text = "Save As";
            // 
            // buttonRename
            // 
            this.buttonRename.AutoSize = true;
            this.buttonRename.Name = "buttonRename";
            this.buttonRename.Size = new global::System.Drawing.Size(75, 23);
            this.buttonRename.TabIndex = 3;
            this.buttonRename.Text = "Rename";
            // 
            // buttonDelete
            // 
            this.buttonDelete.AutoSize = true;
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new global::System.Drawing.Size(75, 23);
            this.buttonDelete.TabIndex = 4;
            this.buttonDelete.Text = "Delete";
            // 
            // SMConfigurationControl
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = global::System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.FlowLayoutPanelMain);
            this.Name = "SMConfigurationControl";
            this.FlowLayoutPanelMain.ResumeLayout(false);
            this.FlowLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal global::System.Windows.Forms.FlowLayoutPanel FlowLayoutPanelMain;
        public global::System.Windows.Forms.ComboBox comboBoxConfigurations;
        public global::System.Windows.Forms.Button buttonSave;
        public global::System.Windows.Forms.Button buttonSaveAs;
        public global::System.Windows.Forms.Button buttonRename;
        public global::System.Windows.Forms.Button buttonDelete;
    }
}
