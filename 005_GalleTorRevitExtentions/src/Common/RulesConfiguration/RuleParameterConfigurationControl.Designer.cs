namespace GalleTor.Revit.Extentions.Common.RulesConfiguration
{
    partial class RuleParameterConfigurationControl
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
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.dgData = new System.Windows.Forms.DataGridView();
            this.ruleParameterSetControlMain = new GalleTor.Revit.Extentions.Common.RulesConfiguration.RuleParameterSetControl();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgData)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.dgData);
            this.splitContainer.Panel2.Controls.Add(this.ruleParameterSetControlMain);
            this.splitContainer.Size = new System.Drawing.Size(900, 400);
            this.splitContainer.SplitterDistance = 640;
            // 
            // dgData
            // 
            this.dgData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgData.Name = "dgData";
            // 
            // ruleParameterSetControlMain
            // 
            this.ruleParameterSetControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ruleParameterSetControlMain.Name = "ruleParameterSetControlMain";
            this.ruleParameterSetControlMain.Visible = false;
            // 
            // RuleParameterConfigurationControl
            // 
            this.Controls.Add(this.splitContainer);
            this.Name = "RuleParameterConfigurationControl";
            this.Size = new System.Drawing.Size(900, 400);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgData)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer;
        public System.Windows.Forms.DataGridView dgData;
        public RuleParameterSetControl ruleParameterSetControlMain;
    }
}
