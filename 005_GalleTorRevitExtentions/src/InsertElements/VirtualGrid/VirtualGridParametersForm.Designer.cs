namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    partial class VirtualGridParametersForm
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
            this.propertyGridParameters = new System.Windows.Forms.PropertyGrid();
            this.checkBoxSaveAsDefaults = new System.Windows.Forms.CheckBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // propertyGridParameters
            // 
            this.propertyGridParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGridParameters.HelpVisible = false;
            this.propertyGridParameters.Location = new System.Drawing.Point(12, 12);
            this.propertyGridParameters.Name = "propertyGridParameters";
            this.propertyGridParameters.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGridParameters.Size = new System.Drawing.Size(320, 220);
            this.propertyGridParameters.ToolbarVisible = false;
            // 
            // checkBoxSaveAsDefaults
            // 
            this.checkBoxSaveAsDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxSaveAsDefaults.AutoSize = true;
            this.checkBoxSaveAsDefaults.Location = new System.Drawing.Point(12, 242);
            this.checkBoxSaveAsDefaults.Name = "checkBoxSaveAsDefaults";
            this.checkBoxSaveAsDefaults.Text = "Save as defaults";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(176, 270);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(257, 270);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Text = "Cancel";
            // 
            // VirtualGridParametersForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(344, 305);
            this.Controls.Add(this.propertyGridParameters);
            this.Controls.Add(this.checkBoxSaveAsDefaults);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MinimizeBox = false;
            this.Name = "VirtualGridParametersForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Virtual grid";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PropertyGrid propertyGridParameters;
        private System.Windows.Forms.CheckBox checkBoxSaveAsDefaults;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
