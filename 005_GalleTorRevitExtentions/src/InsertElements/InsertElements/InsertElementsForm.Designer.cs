namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{
    partial class InsertElementsForm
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
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.dataGridViewSelectedComponents = new System.Windows.Forms.DataGridView();
            this.columnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnComponent = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnRule = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.dataGridViewRules = new System.Windows.Forms.DataGridView();
            this.columnRuleId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnRulesConfigurationItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnRuleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewParameters = new System.Windows.Forms.DataGridView();
            this.columnCaption = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSelectedComponents)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewParameters)).BeginInit();
            this.flowLayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel.Controls.Add(this.dataGridViewSelectedComponents, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.dataGridViewRules, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.dataGridViewParameters, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.flowLayoutPanelButtons, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // dataGridViewSelectedComponents
            // 
            this.dataGridViewSelectedComponents.AllowUserToAddRows = false;
            this.dataGridViewSelectedComponents.AllowUserToDeleteRows = false;
            this.dataGridViewSelectedComponents.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnID,
            this.columnComponent,
            this.columnRule});
            this.tableLayoutPanel.SetColumnSpan(this.dataGridViewSelectedComponents, 2);
            this.dataGridViewSelectedComponents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewSelectedComponents.Name = "dataGridViewSelectedComponents";
            this.dataGridViewSelectedComponents.RowHeadersVisible = false;
            this.dataGridViewSelectedComponents.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewSelectedComponents.TabIndex = 0;
            // 
            // columnID
            // 
            this.columnID.Name = "ID";
            this.columnID.ValueType = typeof(int);
            this.columnID.Visible = false;
            // 
            // columnComponent
            // 
            this.columnComponent.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.columnComponent.HeaderText = "Component";
            this.columnComponent.Name = "Component";
            this.columnComponent.ReadOnly = true;
            // 
            // columnRule
            // 
            this.columnRule.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.columnRule.HeaderText = "Rule";
            this.columnRule.Name = "Rule";
            this.columnRule.ReadOnly = true;
            // 
            // dataGridViewRules
            // 
            this.dataGridViewRules.AllowUserToAddRows = false;
            this.dataGridViewRules.AllowUserToDeleteRows = false;
            this.dataGridViewRules.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewRules.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnRuleId,
            this.columnRulesConfigurationItem,
            this.columnRuleName});
            this.dataGridViewRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewRules.MultiSelect = false;
            this.dataGridViewRules.Name = "dataGridViewRules";
            this.dataGridViewRules.ReadOnly = true;
            this.dataGridViewRules.RowHeadersVisible = false;
            this.dataGridViewRules.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewRules.TabIndex = 1;
            // 
            // columnRuleId
            // 
            this.columnRuleId.DataPropertyName = "Id";
            this.columnRuleId.Name = "Id";
            // 
            // columnRulesConfigurationItem
            // 
            this.columnRulesConfigurationItem.DataPropertyName = "RulesConfigurationItem";
            this.columnRulesConfigurationItem.Name = "RulesConfigurationItem";
            // 
            // columnRuleName
            // 
            this.columnRuleName.DataPropertyName = "Name";
            this.columnRuleName.HeaderText = "Rule";
            this.columnRuleName.Name = "Name";
            // 
            // dataGridViewParameters
            // 
            this.dataGridViewParameters.AllowUserToAddRows = false;
            this.dataGridViewParameters.AllowUserToDeleteRows = false;
            this.dataGridViewParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnCaption,
            this.columnValue});
            this.dataGridViewParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewParameters.Name = "dataGridViewParameters";
            this.dataGridViewParameters.RowHeadersVisible = false;
            this.dataGridViewParameters.TabIndex = 2;
            // 
            // columnCaption
            // 
            this.columnCaption.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.columnCaption.HeaderText = "Parameter";
            this.columnCaption.Name = "Caption";
            this.columnCaption.ReadOnly = true;
            // 
            // columnValue
            // 
            this.columnValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.columnValue.HeaderText = "Value";
            this.columnValue.Name = "Value";
            // 
            // flowLayoutPanelButtons
            // 
            this.tableLayoutPanel.SetColumnSpan(this.flowLayoutPanelButtons, 2);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonCancel);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonOK);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonRemove);
            this.flowLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            this.flowLayoutPanelButtons.TabIndex = 3;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            // 
            // buttonRemove
            // 
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(75, 23);
            this.buttonRemove.TabIndex = 0;
            this.buttonRemove.Text = "Remove";
            // 
            // InsertElementsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(640, 420);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "InsertElementsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Insert by rule";
            this.tableLayoutPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSelectedComponents)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewParameters)).EndInit();
            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        public System.Windows.Forms.DataGridView dataGridViewSelectedComponents;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnID;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnComponent;
        private System.Windows.Forms.DataGridViewComboBoxColumn columnRule;
        public System.Windows.Forms.DataGridView dataGridViewRules;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnRuleId;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnRulesConfigurationItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnRuleName;
        public System.Windows.Forms.DataGridView dataGridViewParameters;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCaption;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnValue;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        public System.Windows.Forms.Button buttonRemove;
    }
}
