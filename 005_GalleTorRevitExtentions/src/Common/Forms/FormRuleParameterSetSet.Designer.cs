namespace GalleTor.Revit.Extentions.Common.Forms
{
    partial class FormRuleParameterSetSet
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listBoxSets = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBoxSets
            // 
            this.listBoxSets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxSets.Name = "listBoxSets";
            // 
            // FormRuleParameterSetSet
            // 
            this.ClientSize = new System.Drawing.Size(240, 200);
            this.Controls.Add(this.listBoxSets);
            this.Name = "FormRuleParameterSetSet";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox listBoxSets;
    }
}
