namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    internal partial class SMEnumsConfigurator : global::System.Windows.Forms.UserControl
    {
        //UserControl overrides dispose to clean up the component list.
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

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.TableLayoutPanel2 = new global::System.Windows.Forms.TableLayoutPanel();
            this.LabelEnums = new global::System.Windows.Forms.Label();
            this.DataGridViewEnumMarks = new global::System.Windows.Forms.DataGridView();
            this.DataGridViewTextBoxColumnEnumValue = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumnEnumName = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataGridViewTextBoxColumnEnumMark = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LabelEnumMarks = new global::System.Windows.Forms.Label();
            this.ListBoxEnums = new global::System.Windows.Forms.ListBox();
            this.TableLayoutPanel2.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.DataGridViewEnumMarks)).BeginInit();
            this.SuspendLayout();
            // 
            // TableLayoutPanel2
            // 
            this.TableLayoutPanel2.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.TableLayoutPanel2.ColumnCount = 2;
            this.TableLayoutPanel2.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50.0f));
            this.TableLayoutPanel2.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50.0f));
            this.TableLayoutPanel2.Controls.Add(this.LabelEnums, 0, 0);
            this.TableLayoutPanel2.Controls.Add(this.DataGridViewEnumMarks, 1, 1);
            this.TableLayoutPanel2.Controls.Add(this.LabelEnumMarks, 1, 0);
            this.TableLayoutPanel2.Controls.Add(this.ListBoxEnums, 0, 1);
            this.TableLayoutPanel2.Location = new global::System.Drawing.Point(3, 3);
            this.TableLayoutPanel2.Name = "TableLayoutPanel2";
            this.TableLayoutPanel2.RowCount = 2;
            this.TableLayoutPanel2.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.TableLayoutPanel2.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100.0f));
            this.TableLayoutPanel2.Size = new global::System.Drawing.Size(394, 194);
            this.TableLayoutPanel2.TabIndex = 6;
            // 
            // LabelEnums
            // 
            this.LabelEnums.AutoSize = true;
            this.LabelEnums.Location = new global::System.Drawing.Point(3, 0);
            this.LabelEnums.Name = "LabelEnums";
            this.LabelEnums.Size = new global::System.Drawing.Size(63, 13);
            this.LabelEnums.TabIndex = 3;
            this.LabelEnums.Text = "Parameters:";
            // 
            // DataGridViewEnumMarks
            // 
            this.DataGridViewEnumMarks.AllowUserToAddRows = false;
            this.DataGridViewEnumMarks.AllowUserToDeleteRows = false;
            this.DataGridViewEnumMarks.AllowUserToResizeRows = false;
            this.DataGridViewEnumMarks.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.DataGridViewEnumMarks.AutoSizeColumnsMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DataGridViewEnumMarks.BackgroundColor = global::System.Drawing.SystemColors.Window;
            this.DataGridViewEnumMarks.ColumnHeadersHeight = 21;
            this.DataGridViewEnumMarks.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.DataGridViewEnumMarks.Columns.AddRange(new global::System.Windows.Forms.DataGridViewColumn[] {
            this.DataGridViewTextBoxColumnEnumValue,
            this.DataGridViewTextBoxColumnEnumName,
            this.DataGridViewTextBoxColumnEnumMark});
            this.DataGridViewEnumMarks.EditMode = global::System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.DataGridViewEnumMarks.Location = new global::System.Drawing.Point(200, 16);
            this.DataGridViewEnumMarks.MultiSelect = false;
            this.DataGridViewEnumMarks.Name = "DataGridViewEnumMarks";
            this.DataGridViewEnumMarks.RowHeadersVisible = false;
            this.DataGridViewEnumMarks.RowTemplate.Height = 18;
            this.DataGridViewEnumMarks.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.DataGridViewEnumMarks.ShowCellToolTips = false;
            this.DataGridViewEnumMarks.Size = new global::System.Drawing.Size(191, 175);
            this.DataGridViewEnumMarks.TabIndex = 2;
            this.DataGridViewEnumMarks.CellEndEdit += new global::System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewEnumMarks_CellEndEdit);
            // 
            // DataGridViewTextBoxColumnEnumValue
            // 
            this.DataGridViewTextBoxColumnEnumValue.DataPropertyName = "EnumValue";
            this.DataGridViewTextBoxColumnEnumValue.HeaderText = "ColumnEnumValue";
            this.DataGridViewTextBoxColumnEnumValue.Name = "DataGridViewTextBoxColumnEnumValue";
            this.DataGridViewTextBoxColumnEnumValue.Visible = false;
            // 
            // DataGridViewTextBoxColumnEnumName
            // 
            this.DataGridViewTextBoxColumnEnumName.AutoSizeMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.DataGridViewTextBoxColumnEnumName.DataPropertyName = "EnumName";
            this.DataGridViewTextBoxColumnEnumName.HeaderText = "Value";
            this.DataGridViewTextBoxColumnEnumName.Name = "DataGridViewTextBoxColumnEnumName";
            this.DataGridViewTextBoxColumnEnumName.ReadOnly = true;
            this.DataGridViewTextBoxColumnEnumName.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.DataGridViewTextBoxColumnEnumName.Width = 40;
            // 
            // DataGridViewTextBoxColumnEnumMark
            // 
            this.DataGridViewTextBoxColumnEnumMark.DataPropertyName = "EnumMark";
            this.DataGridViewTextBoxColumnEnumMark.HeaderText = "Mark";
            this.DataGridViewTextBoxColumnEnumMark.Name = "DataGridViewTextBoxColumnEnumMark";
            this.DataGridViewTextBoxColumnEnumMark.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // LabelEnumMarks
            // 
            this.LabelEnumMarks.AutoSize = true;
            this.LabelEnumMarks.Location = new global::System.Drawing.Point(200, 0);
            this.LabelEnumMarks.Name = "LabelEnumMarks";
            this.LabelEnumMarks.Size = new global::System.Drawing.Size(39, 13);
            this.LabelEnumMarks.TabIndex = 4;
            this.LabelEnumMarks.Text = "Marks:";
            // 
            // ListBoxEnums
            // 
            this.ListBoxEnums.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.ListBoxEnums.FormattingEnabled = true;
            this.ListBoxEnums.IntegralHeight = false;
            this.ListBoxEnums.Location = new global::System.Drawing.Point(3, 16);
            this.ListBoxEnums.Name = "ListBoxEnums";
            this.ListBoxEnums.Size = new global::System.Drawing.Size(191, 175);
            this.ListBoxEnums.TabIndex = 1;
            this.ListBoxEnums.SelectedIndexChanged += new global::System.EventHandler(this.ListBoxEnums_SelectedIndexChanged);
            // 
            // SMEnumsConfigurator
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanel2);
            this.Name = "SMEnumsConfigurator";
            this.Size = new global::System.Drawing.Size(400, 200);
            this.Load += new global::System.EventHandler(this.SMEnumsConfigurator_Load);
            this.TableLayoutPanel2.ResumeLayout(false);
            this.TableLayoutPanel2.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.DataGridViewEnumMarks)).EndInit();
            this.ResumeLayout(false);

        }
        internal global::System.Windows.Forms.TableLayoutPanel TableLayoutPanel2;
        internal global::System.Windows.Forms.Label LabelEnums;
        internal global::System.Windows.Forms.DataGridView DataGridViewEnumMarks;
        internal global::System.Windows.Forms.Label LabelEnumMarks;
        internal global::System.Windows.Forms.ListBox ListBoxEnums;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumnEnumValue;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumnEnumName;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn DataGridViewTextBoxColumnEnumMark;
    }
}
