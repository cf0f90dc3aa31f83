namespace GalleTor.Revit.Extentions.BIDGUI.Forms.NamingConfiguration
{
    partial class FormNamingConfiguration
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNamingConfiguration));
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.dataGridViewMark = new System.Windows.Forms.DataGridView();
            this.DataGridViewTextBoxColumnParameterName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumnPrefix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumnSuffix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumnParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.listBoxParameters = new System.Windows.Forms.ListBox();
            this.buttonRemoveItem = new System.Windows.Forms.Button();
            this.buttonAddItem = new System.Windows.Forms.Button();
            this.LabelAvailableParameters = new System.Windows.Forms.Label();
            this.TableLayoutPanelMove = new System.Windows.Forms.TableLayoutPanel();
            this.buttonMoveUp = new System.Windows.Forms.Button();
            this.buttonMoveDown = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBoxConfigurations = new System.Windows.Forms.GroupBox();
            this.smConfigurationControl = new GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls.SMConfigurationControl();
            this.tableLayoutPanelMain.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMark)).BeginInit();
            this.TableLayoutPanelMove.SuspendLayout();
            this.groupBoxConfigurations.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanelMain.ColumnCount = 3;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanel1, 2, 7);
            this.tableLayoutPanelMain.Controls.Add(this.dataGridViewMark, 2, 2);
            this.tableLayoutPanelMain.Controls.Add(this.listBoxParameters, 0, 2);
            this.tableLayoutPanelMain.Controls.Add(this.buttonRemoveItem, 1, 4);
            this.tableLayoutPanelMain.Controls.Add(this.buttonAddItem, 1, 3);
            this.tableLayoutPanelMain.Controls.Add(this.LabelAvailableParameters, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.TableLayoutPanelMove, 2, 6);
            this.tableLayoutPanelMain.Controls.Add(this.groupBoxConfigurations, 0, 0);
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(12, 12);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 8;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(672, 263);
            this.tableLayoutPanelMain.TabIndex = 25;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.buttonOk, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.buttonCancel, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(500, 234);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(172, 29);
            this.tableLayoutPanel1.TabIndex = 26;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonOk.AutoSize = true;
            this.buttonOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonOk.Location = new System.Drawing.Point(3, 3);
            this.buttonOk.MaximumSize = new System.Drawing.Size(0, 21);
            this.buttonOk.MinimumSize = new System.Drawing.Size(80, 23);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(80, 23);
            this.buttonOk.TabIndex = 16;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonCancel.Location = new System.Drawing.Point(89, 3);
            this.buttonCancel.MaximumSize = new System.Drawing.Size(0, 21);
            this.buttonCancel.MinimumSize = new System.Drawing.Size(80, 23);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 23);
            this.buttonCancel.TabIndex = 17;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // dataGridViewMark
            // 
            this.dataGridViewMark.AllowUserToAddRows = false;
            this.dataGridViewMark.AllowUserToDeleteRows = false;
            this.dataGridViewMark.AllowUserToResizeRows = false;
            this.dataGridViewMark.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewMark.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewMark.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewMark.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMark.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DataGridViewTextBoxColumnParameterName,
            this.DataGridViewTextBoxColumnPrefix,
            this.DataGridViewTextBoxColumnSuffix,
            this.DataGridViewTextBoxColumnParameter});
            this.dataGridViewMark.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridViewMark.Location = new System.Drawing.Point(294, 76);
            this.dataGridViewMark.MultiSelect = false;
            this.dataGridViewMark.Name = "dataGridViewMark";
            this.dataGridViewMark.RowHeadersVisible = false;
            this.tableLayoutPanelMain.SetRowSpan(this.dataGridViewMark, 4);
            this.dataGridViewMark.RowTemplate.Height = 19;
            this.dataGridViewMark.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewMark.ShowCellToolTips = false;
            this.dataGridViewMark.Size = new System.Drawing.Size(375, 126);
            this.dataGridViewMark.TabIndex = 24;
            this.dataGridViewMark.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewMark_CellDoubleClick);
            // 
            // DataGridViewTextBoxColumnParameterName
            // 
            this.DataGridViewTextBoxColumnParameterName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.DataGridViewTextBoxColumnParameterName.DataPropertyName = "ParameterName";
            this.DataGridViewTextBoxColumnParameterName.HeaderText = "Parameter Name";
            this.DataGridViewTextBoxColumnParameterName.Name = "DataGridViewTextBoxColumnParameterName";
            this.DataGridViewTextBoxColumnParameterName.ReadOnly = true;
            this.DataGridViewTextBoxColumnParameterName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DataGridViewTextBoxColumnPrefix
            // 
            this.DataGridViewTextBoxColumnPrefix.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.DataGridViewTextBoxColumnPrefix.DataPropertyName = "Prefix";
            this.DataGridViewTextBoxColumnPrefix.HeaderText = "Prefix";
            this.DataGridViewTextBoxColumnPrefix.Name = "DataGridViewTextBoxColumnPrefix";
            this.DataGridViewTextBoxColumnPrefix.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DataGridViewTextBoxColumnPrefix.Width = 39;
            // 
            // DataGridViewTextBoxColumnSuffix
            // 
            this.DataGridViewTextBoxColumnSuffix.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.DataGridViewTextBoxColumnSuffix.DataPropertyName = "Suffix";
            this.DataGridViewTextBoxColumnSuffix.HeaderText = "Suffix";
            this.DataGridViewTextBoxColumnSuffix.Name = "DataGridViewTextBoxColumnSuffix";
            this.DataGridViewTextBoxColumnSuffix.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DataGridViewTextBoxColumnSuffix.Width = 39;
            // 
            // DataGridViewTextBoxColumnParameter
            // 
            this.DataGridViewTextBoxColumnParameter.DataPropertyName = "Parameter";
            this.DataGridViewTextBoxColumnParameter.HeaderText = "Parameter";
            this.DataGridViewTextBoxColumnParameter.Name = "DataGridViewTextBoxColumnParameter";
            this.DataGridViewTextBoxColumnParameter.ReadOnly = true;
            this.DataGridViewTextBoxColumnParameter.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DataGridViewTextBoxColumnParameter.Visible = false;
            // 
            // listBoxParameters
            // 
            this.listBoxParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxParameters.IntegralHeight = false;
            this.listBoxParameters.Location = new System.Drawing.Point(3, 76);
            this.listBoxParameters.Name = "listBoxParameters";
            this.tableLayoutPanelMain.SetRowSpan(this.listBoxParameters, 4);
            this.listBoxParameters.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxParameters.Size = new System.Drawing.Size(199, 126);
            this.listBoxParameters.Sorted = true;
            this.listBoxParameters.TabIndex = 16;
            this.listBoxParameters.Click += new System.EventHandler(this.listBoxParameters_Click);
            this.listBoxParameters.DoubleClick += new System.EventHandler(this.listBoxParameters_DoubleClick);
            // 
            // buttonRemoveItem
            // 
            this.buttonRemoveItem.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonRemoveItem.AutoSize = true;
            this.buttonRemoveItem.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonRemoveItem.Location = new System.Drawing.Point(208, 142);
            this.buttonRemoveItem.MaximumSize = new System.Drawing.Size(0, 21);
            this.buttonRemoveItem.MinimumSize = new System.Drawing.Size(80, 23);
            this.buttonRemoveItem.Name = "buttonRemoveItem";
            this.buttonRemoveItem.Size = new System.Drawing.Size(80, 23);
            this.buttonRemoveItem.TabIndex = 15;
            this.buttonRemoveItem.Text = "<-- Remove";
            this.buttonRemoveItem.UseVisualStyleBackColor = true;
            this.buttonRemoveItem.Click += new System.EventHandler(this.buttonRemoveItem_Click);
            // 
            // buttonAddItem
            // 
            this.buttonAddItem.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonAddItem.AutoSize = true;
            this.buttonAddItem.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonAddItem.Location = new System.Drawing.Point(208, 113);
            this.buttonAddItem.MaximumSize = new System.Drawing.Size(0, 21);
            this.buttonAddItem.MinimumSize = new System.Drawing.Size(80, 23);
            this.buttonAddItem.Name = "buttonAddItem";
            this.buttonAddItem.Size = new System.Drawing.Size(80, 23);
            this.buttonAddItem.TabIndex = 14;
            this.buttonAddItem.Text = "Add -->";
            this.buttonAddItem.UseVisualStyleBackColor = true;
            this.buttonAddItem.Click += new System.EventHandler(this.buttonAddItem_Click);
            // 
            // LabelAvailableParameters
            // 
            this.LabelAvailableParameters.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LabelAvailableParameters.AutoSize = true;
            this.LabelAvailableParameters.Location = new System.Drawing.Point(3, 60);
            this.LabelAvailableParameters.Name = "LabelAvailableParameters";
            this.LabelAvailableParameters.Size = new System.Drawing.Size(108, 13);
            this.LabelAvailableParameters.TabIndex = 17;
            this.LabelAvailableParameters.Text = "Available parameters:";
            // 
            // TableLayoutPanelMove
            // 
            this.TableLayoutPanelMove.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TableLayoutPanelMove.AutoSize = true;
            this.TableLayoutPanelMove.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TableLayoutPanelMove.ColumnCount = 2;
            this.TableLayoutPanelMove.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TableLayoutPanelMove.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TableLayoutPanelMove.Controls.Add(this.buttonMoveUp, 0, 0);
            this.TableLayoutPanelMove.Controls.Add(this.buttonMoveDown, 1, 0);
            this.TableLayoutPanelMove.Location = new System.Drawing.Point(291, 205);
            this.TableLayoutPanelMove.Margin = new System.Windows.Forms.Padding(0);
            this.TableLayoutPanelMove.Name = "TableLayoutPanelMove";
            this.TableLayoutPanelMove.RowCount = 1;
            this.TableLayoutPanelMove.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanelMove.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.TableLayoutPanelMove.Size = new System.Drawing.Size(172, 29);
            this.TableLayoutPanelMove.TabIndex = 0;
            // 
            // buttonMoveUp
            // 
            this.buttonMoveUp.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonMoveUp.AutoSize = true;
            this.buttonMoveUp.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonMoveUp.Location = new System.Drawing.Point(3, 3);
            this.buttonMoveUp.MaximumSize = new System.Drawing.Size(0, 21);
            this.buttonMoveUp.MinimumSize = new System.Drawing.Size(80, 23);
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.Size = new System.Drawing.Size(80, 23);
            this.buttonMoveUp.TabIndex = 16;
            this.buttonMoveUp.Text = "Move Up";
            this.buttonMoveUp.UseVisualStyleBackColor = true;
            this.buttonMoveUp.Click += new System.EventHandler(this.buttonMoveUp_Click);
            // 
            // buttonMoveDown
            // 
            this.buttonMoveDown.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.buttonMoveDown.AutoSize = true;
            this.buttonMoveDown.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonMoveDown.Location = new System.Drawing.Point(89, 3);
            this.buttonMoveDown.MaximumSize = new System.Drawing.Size(0, 21);
            this.buttonMoveDown.MinimumSize = new System.Drawing.Size(80, 23);
            this.buttonMoveDown.Name = "buttonMoveDown";
            this.buttonMoveDown.Size = new System.Drawing.Size(80, 23);
            this.buttonMoveDown.TabIndex = 17;
            this.buttonMoveDown.Text = "Move Down";
            this.buttonMoveDown.UseVisualStyleBackColor = true;
            this.buttonMoveDown.Click += new System.EventHandler(this.buttonMoveDown_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "ParameterName";
            this.dataGridViewTextBoxColumn1.HeaderText = "Parameter Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Prefix";
            this.dataGridViewTextBoxColumn2.HeaderText = "Prefix";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Suffix";
            this.dataGridViewTextBoxColumn3.HeaderText = "Suffix";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Parameter";
            this.dataGridViewTextBoxColumn4.HeaderText = "Parameter";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn4.Visible = false;
            // 
            // groupBoxConfigurations
            // 
            this.tableLayoutPanelMain.SetColumnSpan(this.groupBoxConfigurations, 3);
            this.groupBoxConfigurations.Controls.Add(this.smConfigurationControl);
            this.groupBoxConfigurations.Location = new System.Drawing.Point(3, 3);
            this.groupBoxConfigurations.Name = "groupBoxConfigurations";
            this.groupBoxConfigurations.Size = new System.Drawing.Size(666, 54);
            this.groupBoxConfigurations.TabIndex = 27;
            this.groupBoxConfigurations.TabStop = false;
            this.groupBoxConfigurations.Text = "Configurations";
            // 
            // smConfigurationControl
            // 
            this.smConfigurationControl.AutoSize = true;
            this.smConfigurationControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.smConfigurationControl.Location = new System.Drawing.Point(7, 20);
            this.smConfigurationControl.Margin = new System.Windows.Forms.Padding(0);
            this.smConfigurationControl.Name = "smConfigurationControl";
            this.smConfigurationControl.Size = new System.Drawing.Size(524, 27);
            this.smConfigurationControl.TabIndex = 0;
            // 
            // FormNamingConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(696, 280);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormNamingConfiguration";
            this.Text = "Type Naming Configuration";
            this.Load += new System.EventHandler(this.FormNamingConfiguration_Load);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMark)).EndInit();
            this.TableLayoutPanelMove.ResumeLayout(false);
            this.TableLayoutPanelMove.PerformLayout();
            this.groupBoxConfigurations.ResumeLayout(false);
            this.groupBoxConfigurations.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        internal System.Windows.Forms.DataGridView dataGridViewMark;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumnParameterName;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumnPrefix;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumnSuffix;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumnParameter;
        internal System.Windows.Forms.ListBox listBoxParameters;
        internal System.Windows.Forms.Button buttonRemoveItem;
        internal System.Windows.Forms.Button buttonAddItem;
        internal System.Windows.Forms.Label LabelAvailableParameters;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanelMove;
        internal System.Windows.Forms.Button buttonMoveUp;
        internal System.Windows.Forms.Button buttonMoveDown;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        internal System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        internal System.Windows.Forms.Button buttonOk;
        internal System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxConfigurations;
        private Common.Controls.SortMark.Controls.SMConfigurationControl smConfigurationControl;
    }
}
