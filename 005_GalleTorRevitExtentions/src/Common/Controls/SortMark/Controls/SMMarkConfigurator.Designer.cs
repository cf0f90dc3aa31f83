namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    internal partial class SMMarkConfigurator : global::System.Windows.Forms.UserControl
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
            this.TableLayoutPanelMain = new global::System.Windows.Forms.TableLayoutPanel();
            this.DataGridViewMark = new global::System.Windows.Forms.DataGridView();
            this.ColumnParameter = new global::System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ColumnPrefix = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSpaces = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnStartNr = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSuffix = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnLetters = new global::System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FlowLayoutPanelButtons = new global::System.Windows.Forms.FlowLayoutPanel();
            this.buttonAddMarkPart = new global::System.Windows.Forms.Button();
            this.buttonRemoveMarkPart = new global::System.Windows.Forms.Button();
            this.buttonMoveUp = new global::System.Windows.Forms.Button();
            this.buttonMoveDown = new global::System.Windows.Forms.Button();
            this.TableLayoutPanelMain.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.DataGridViewMark)).BeginInit();
            this.FlowLayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // TableLayoutPanelMain
            // 
            this.TableLayoutPanelMain.ColumnCount = 2;
            this.TableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanelMain.Controls.Add(this.DataGridViewMark, 0, 0);
            this.TableLayoutPanelMain.Controls.Add(this.FlowLayoutPanelButtons, 1, 0);
            this.TableLayoutPanelMain.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanelMain.Location = new global::System.Drawing.Point(0, 0);
            this.TableLayoutPanelMain.Margin = new global::System.Windows.Forms.Padding(0);
            this.TableLayoutPanelMain.Name = "TableLayoutPanelMain";
            this.TableLayoutPanelMain.RowCount = 1;
            this.TableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanelMain.Size = new global::System.Drawing.Size(600, 170);
            this.TableLayoutPanelMain.TabIndex = 0;
            // 
            // DataGridViewMark
            // 
            this.DataGridViewMark.AllowUserToAddRows = false;
            this.DataGridViewMark.AllowUserToDeleteRows = false;
            this.DataGridViewMark.AutoGenerateColumns = false;
            this.DataGridViewMark.AutoSizeColumnsMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DataGridViewMark.Columns.AddRange(new global::System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnParameter,
            this.ColumnPrefix,
            this.ColumnSpaces,
            this.ColumnStartNr,
            this.ColumnSuffix,
            this.ColumnLetters});
            this.DataGridViewMark.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.DataGridViewMark.MultiSelect = false;
            this.DataGridViewMark.Name = "DataGridViewMark";
            this.DataGridViewMark.RowHeadersVisible = false;
            this.DataGridViewMark.TabIndex = 0;
            this.DataGridViewMark.DataError += new global::System.Windows.Forms.DataGridViewDataErrorEventHandler(this.DataGridViewMark_DataError);
            this.DataGridViewMark.CellFormatting += new global::System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridViewMark_CellFormatting);
            // 
            // ColumnParameter
            // 
            this.ColumnParameter.DataPropertyName = "ParameterId";
            this.ColumnParameter.FillWeight = 200F;
            this.ColumnParameter.HeaderText = "Parameter";
            this.ColumnParameter.Name = "ColumnParameter";
            // 
            // ColumnPrefix
            // 
            this.ColumnPrefix.DataPropertyName = "Prefix";
            this.ColumnPrefix.HeaderText = "Prefix";
            this.ColumnPrefix.Name = "ColumnPrefix";
            // 
            // ColumnSpaces
            // 
            this.ColumnSpaces.DataPropertyName = "Spaces";
            this.ColumnSpaces.HeaderText = "Digits";
            this.ColumnSpaces.Name = "ColumnSpaces";
            // 
            // ColumnStartNr
            // 
            this.ColumnStartNr.DataPropertyName = "StartNr";
            this.ColumnStartNr.HeaderText = "Start";
            this.ColumnStartNr.Name = "ColumnStartNr";
            // 
            // ColumnSuffix
            // 
            this.ColumnSuffix.DataPropertyName = "Suffix";
            this.ColumnSuffix.HeaderText = "Suffix";
            this.ColumnSuffix.Name = "ColumnSuffix";
            // 
            // ColumnLetters
            // 
            this.ColumnLetters.DataPropertyName = "Letters";
            this.ColumnLetters.HeaderText = "Letters";
            this.ColumnLetters.Name = "ColumnLetters";
            // 
            // FlowLayoutPanelButtons
            // 
            this.FlowLayoutPanelButtons.AutoSize = true;
            this.FlowLayoutPanelButtons.Controls.Add(this.buttonAddMarkPart);
            this.FlowLayoutPanelButtons.Controls.Add(this.buttonRemoveMarkPart);
            this.FlowLayoutPanelButtons.Controls.Add(this.buttonMoveUp);
            this.FlowLayoutPanelButtons.Controls.Add(this.buttonMoveDown);
            this.FlowLayoutPanelButtons.FlowDirection = global::System.Windows.Forms.FlowDirection.TopDown;
            this.FlowLayoutPanelButtons.Name = "FlowLayoutPanelButtons";
            this.FlowLayoutPanelButtons.TabIndex = 1;
            // 
            // buttonAddMarkPart
            // 
            this.buttonAddMarkPart.Name = "buttonAddMarkPart";
            this.buttonAddMarkPart.Size = new global::System.Drawing.Size(75, 23);
            this.buttonAddMarkPart.TabIndex = 0;
            this.buttonAddMarkPart.Text = "Add";
            this.buttonAddMarkPart.Click += new global::System.EventHandler(this.ButtonAdd_Click);
            // 
            // buttonRemoveMarkPart
            // 
            this.buttonRemoveMarkPart.Name = "buttonRemoveMarkPart";
            this.buttonRemoveMarkPart.Size = new global::System.Drawing.Size(75, 23);
            this.buttonRemoveMarkPart.TabIndex = 1;
            this.buttonRemoveMarkPart.Text = "Remove";
            this.buttonRemoveMarkPart.Click += new global::System.EventHandler(this.ButtonRemove_Click);
            // 
            // buttonMoveUp
            // 
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.Size = new global::System.Drawing.Size(75, 23);
            this.buttonMoveUp.TabIndex = 2;
            this.buttonMoveUp.Text = "Up";
            this.buttonMoveUp.Click += new global::System.EventHandler(this.ButtonUp_Click);
            // 
            // buttonMoveDown
            // 
            this.buttonMoveDown.Name = "buttonMoveDown";
            this.buttonMoveDown.Size = new global::System.Drawing.Size(75, 23);
            this.buttonMoveDown.TabIndex = 3;
            this.buttonMoveDown.Text = "Down";
            this.buttonMoveDown.Click += new global::System.EventHandler(this.ButtonDown_Click);
            // 
            // SMMarkConfigurator
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanelMain);
            this.Name = "SMMarkConfigurator";
            this.Size = new global::System.Drawing.Size(600, 170);
            this.TableLayoutPanelMain.ResumeLayout(false);
            this.TableLayoutPanelMain.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.DataGridViewMark)).EndInit();
            this.FlowLayoutPanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal global::System.Windows.Forms.TableLayoutPanel TableLayoutPanelMain;
        internal global::System.Windows.Forms.DataGridView DataGridViewMark;
        internal global::System.Windows.Forms.DataGridViewComboBoxColumn ColumnParameter;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn ColumnPrefix;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn ColumnSpaces;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn ColumnStartNr;
        internal global::System.Windows.Forms.DataGridViewTextBoxColumn ColumnSuffix;
        internal global::System.Windows.Forms.DataGridViewCheckBoxColumn ColumnLetters;
        internal global::System.Windows.Forms.FlowLayoutPanel FlowLayoutPanelButtons;
        internal global::System.Windows.Forms.Button buttonAddMarkPart;
        internal global::System.Windows.Forms.Button buttonRemoveMarkPart;
        internal global::System.Windows.Forms.Button buttonMoveUp;
        internal global::System.Windows.Forms.Button buttonMoveDown;
    }
}
