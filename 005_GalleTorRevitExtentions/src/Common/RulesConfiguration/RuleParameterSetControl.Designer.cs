namespace GalleTor.Revit.Extentions.Common.RulesConfiguration
{
    partial class RuleParameterSetControl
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
            this.dgParameters = new System.Windows.Forms.DataGridView();
            this.Caption = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgParameters)).BeginInit();
            this.SuspendLayout();
            // 
            // dgParameters
            // 
            this.dgParameters.AllowUserToAddRows = false;
            this.dgParameters.AllowUserToDeleteRows = false;
            this.dgParameters.RowHeadersVisible = false;
            this.dgParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.Caption, this.Value });
            this.dgParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgParameters.Name = "dgParameters";
            this.dgParameters.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgParameters_CellValidating);
            // 
            // Caption
            // 
            this.Caption.HeaderText = "Parameter";
            this.Caption.Name = "Caption";
            this.Caption.ReadOnly = true;
            // 
            // Value
            // 
            this.Value.HeaderText = "Value";
            this.Value.Name = "Value";
            // 
            // RuleParameterSetControl
            // 
            this.Controls.Add(this.dgParameters);
            this.Name = "RuleParameterSetControl";
            this.Size = new System.Drawing.Size(300, 150);
            ((System.ComponentModel.ISupportInitialize)(this.dgParameters)).EndInit();
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.DataGridView dgParameters;
        private System.Windows.Forms.DataGridViewTextBoxColumn Caption;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value;
    }
}
