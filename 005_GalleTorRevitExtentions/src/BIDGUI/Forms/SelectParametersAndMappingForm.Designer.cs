namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    partial class SelectParametersAndMappingForm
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
            this.dgAvailable = new System.Windows.Forms.DataGridView();
            this.Keep = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MappedTo = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgAvailable)).BeginInit();
            this.SuspendLayout();
            // 
            // dgAvailable
            // 
            this.dgAvailable.AllowUserToAddRows = false;
            this.dgAvailable.AllowUserToDeleteRows = false;
            this.dgAvailable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgAvailable.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgAvailable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Keep,
            this.Description,
            this.MappedTo});
            this.dgAvailable.Location = new System.Drawing.Point(12, 12);
            this.dgAvailable.Name = "dgAvailable";
            this.dgAvailable.RowHeadersVisible = false;
            this.dgAvailable.Size = new System.Drawing.Size(460, 380);
            this.dgAvailable.TabIndex = 0;
            // 
            // Keep
            // 
            this.Keep.FillWeight = 20F;
            this.Keep.HeaderText = "Keep";
            this.Keep.Name = "Keep";
            // 
            // Description
            // 
            this.Description.HeaderText = "Parameter";
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            // 
            // MappedTo
            // 
            this.MappedTo.HeaderText = "New Type's Parameter";
            this.MappedTo.Name = "MappedTo";
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(316, 402);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(397, 402);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // SelectParametersAndMappingForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(484, 437);
            this.Controls.Add(this.dgAvailable);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MinimizeBox = false;
            this.Name = "SelectParametersAndMappingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.dgAvailable)).EndInit();
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.DataGridView dgAvailable;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Keep;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewComboBoxColumn MappedTo;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
