namespace GalleTor.Revit.Extentions.DrawDataTable
{
	partial class TableDataFormatForm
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
			this.labelTableName = new System.Windows.Forms.Label();
			this.textBoxTableName = new System.Windows.Forms.TextBox();
			this.labelView = new System.Windows.Forms.Label();
			this.comboBoxView = new System.Windows.Forms.ComboBox();
			this.labelHeaderType = new System.Windows.Forms.Label();
			this.comboBoxHeaderType = new System.Windows.Forms.ComboBox();
			this.labelTextType = new System.Windows.Forms.Label();
			this.comboBoxTextType = new System.Windows.Forms.ComboBox();
			this.labelFooterType = new System.Windows.Forms.Label();
			this.comboBoxFooterType = new System.Windows.Forms.ComboBox();
			this.labelRowsPerTable = new System.Windows.Forms.Label();
			this.numericUpDownRowsPerTable = new System.Windows.Forms.NumericUpDown();
			this.labelRowHeightFactor = new System.Windows.Forms.Label();
			this.numericUpDownRowHeightFactor = new System.Windows.Forms.NumericUpDown();
			this.checkBoxWrap = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRowsPerTable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRowHeightFactor)).BeginInit();
			this.SuspendLayout();
			// 
			// labelTableName
			// 
			this.labelTableName.AutoSize = true;
			this.labelTableName.Location = new System.Drawing.Point(12, 15);
			this.labelTableName.Name = "labelTableName";
			this.labelTableName.Text = "Table name:";
			// 
			// textBoxTableName
			// 
			this.textBoxTableName.Location = new System.Drawing.Point(150, 12);
			this.textBoxTableName.Name = "textBoxTableName";
			this.textBoxTableName.Size = new System.Drawing.Size(220, 20);
			this.textBoxTableName.TabIndex = 0;
			// 
			// labelView
			// 
			this.labelView.AutoSize = true;
			this.labelView.Location = new System.Drawing.Point(12, 42);
			this.labelView.Name = "labelView";
			this.labelView.Text = "View:";
			// 
			// comboBoxView
			// 
			this.comboBoxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxView.Location = new System.Drawing.Point(150, 39);
			this.comboBoxView.Name = "comboBoxView";
			this.comboBoxView.Size = new System.Drawing.Size(220, 21);
			this.comboBoxView.TabIndex = 1;
			// 
			// labelHeaderType
			// 
			this.labelHeaderType.AutoSize = true;
			this.labelHeaderType.Location = new System.Drawing.Point(12, 69);
			this.labelHeaderType.Name = "labelHeaderType";
			this.labelHeaderType.Text = "Header text:";
			// 
			// comboBoxHeaderType
			// 
			this.comboBoxHeaderType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxHeaderType.Location = new System.Drawing.Point(150, 66);
			this.comboBoxHeaderType.Name = "comboBoxHeaderType";
			this.comboBoxHeaderType.Size = new System.Drawing.Size(220, 21);
			this.comboBoxHeaderType.TabIndex = 2;
			// 
			// labelTextType
			// 
			this.labelTextType.AutoSize = true;
			this.labelTextType.Location = new System.Drawing.Point(12, 96);
			this.labelTextType.Name = "labelTextType";
			this.labelTextType.Text = "Body text:";
			// 
			// comboBoxTextType
			// 
			this.comboBoxTextType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTextType.Location = new System.Drawing.Point(150, 93);
			this.comboBoxTextType.Name = "comboBoxTextType";
			this.comboBoxTextType.Size = new System.Drawing.Size(220, 21);
			this.comboBoxTextType.TabIndex = 3;
			// 
			// labelFooterType
			// 
			this.labelFooterType.AutoSize = true;
			this.labelFooterType.Location = new System.Drawing.Point(12, 123);
			this.labelFooterType.Name = "labelFooterType";
			this.labelFooterType.Text = "Last row text:";
			// 
			// comboBoxFooterType
			// 
			this.comboBoxFooterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFooterType.Location = new System.Drawing.Point(150, 120);
			this.comboBoxFooterType.Name = "comboBoxFooterType";
			this.comboBoxFooterType.Size = new System.Drawing.Size(220, 21);
			this.comboBoxFooterType.TabIndex = 4;
			// 
			// labelRowsPerTable
			// 
			this.labelRowsPerTable.AutoSize = true;
			this.labelRowsPerTable.Location = new System.Drawing.Point(12, 150);
			this.labelRowsPerTable.Name = "labelRowsPerTable";
			this.labelRowsPerTable.Text = "Rows per page:";
			// 
			// numericUpDownRowsPerTable
			// 
			this.numericUpDownRowsPerTable.Location = new System.Drawing.Point(150, 148);
			this.numericUpDownRowsPerTable.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownRowsPerTable.Name = "numericUpDownRowsPerTable";
			this.numericUpDownRowsPerTable.Size = new System.Drawing.Size(80, 20);
			this.numericUpDownRowsPerTable.TabIndex = 5;
			// 
			// labelRowHeightFactor
			// 
			this.labelRowHeightFactor.AutoSize = true;
			this.labelRowHeightFactor.Location = new System.Drawing.Point(12, 177);
			this.labelRowHeightFactor.Name = "labelRowHeightFactor";
			this.labelRowHeightFactor.Text = "Row height / text height:";
			// 
			// numericUpDownRowHeightFactor
			// 
			this.numericUpDownRowHeightFactor.DecimalPlaces = 1;
			this.numericUpDownRowHeightFactor.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			this.numericUpDownRowHeightFactor.Location = new System.Drawing.Point(150, 175);
			this.numericUpDownRowHeightFactor.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
			this.numericUpDownRowHeightFactor.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numericUpDownRowHeightFactor.Name = "numericUpDownRowHeightFactor";
			this.numericUpDownRowHeightFactor.Size = new System.Drawing.Size(80, 20);
			this.numericUpDownRowHeightFactor.TabIndex = 6;
			this.numericUpDownRowHeightFactor.Value = new decimal(new int[] { 2, 0, 0, 0 });
			// 
			// checkBoxWrap
			// 
			this.checkBoxWrap.AutoSize = true;
			this.checkBoxWrap.Location = new System.Drawing.Point(15, 204);
			this.checkBoxWrap.Name = "checkBoxWrap";
			this.checkBoxWrap.TabIndex = 7;
			this.checkBoxWrap.Text = "Wrap long headers";
			this.checkBoxWrap.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(214, 236);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(295, 236);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// TableDataFormatForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(384, 271);
			this.Controls.Add(this.labelTableName);
			this.Controls.Add(this.textBoxTableName);
			this.Controls.Add(this.labelView);
			this.Controls.Add(this.comboBoxView);
			this.Controls.Add(this.labelHeaderType);
			this.Controls.Add(this.comboBoxHeaderType);
			this.Controls.Add(this.labelTextType);
			this.Controls.Add(this.comboBoxTextType);
			this.Controls.Add(this.labelFooterType);
			this.Controls.Add(this.comboBoxFooterType);
			this.Controls.Add(this.labelRowsPerTable);
			this.Controls.Add(this.numericUpDownRowsPerTable);
			this.Controls.Add(this.labelRowHeightFactor);
			this.Controls.Add(this.numericUpDownRowHeightFactor);
			this.Controls.Add(this.checkBoxWrap);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TableDataFormatForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Draw Table";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRowsPerTable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRowHeightFactor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label labelTableName;
		private System.Windows.Forms.TextBox textBoxTableName;
		private System.Windows.Forms.Label labelView;
		private System.Windows.Forms.ComboBox comboBoxView;
		private System.Windows.Forms.Label labelHeaderType;
		private System.Windows.Forms.ComboBox comboBoxHeaderType;
		private System.Windows.Forms.Label labelTextType;
		private System.Windows.Forms.ComboBox comboBoxTextType;
		private System.Windows.Forms.Label labelFooterType;
		private System.Windows.Forms.ComboBox comboBoxFooterType;
		private System.Windows.Forms.Label labelRowsPerTable;
		private System.Windows.Forms.NumericUpDown numericUpDownRowsPerTable;
		private System.Windows.Forms.Label labelRowHeightFactor;
		private System.Windows.Forms.NumericUpDown numericUpDownRowHeightFactor;
		private System.Windows.Forms.CheckBox checkBoxWrap;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
	}
}
