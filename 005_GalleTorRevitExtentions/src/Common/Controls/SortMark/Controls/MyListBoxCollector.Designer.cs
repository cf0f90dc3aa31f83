namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    public partial class MyListBoxCollector : global::System.Windows.Forms.UserControl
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
            this.ListBoxAll = new global::System.Windows.Forms.ListBox();
            this.ListBoxSelected = new global::System.Windows.Forms.ListBox();
            this.FlowLayoutPanelAddRemove = new global::System.Windows.Forms.FlowLayoutPanel();
            this.ButtonAdd = new global::System.Windows.Forms.Button();
            this.ButtonRemove = new global::System.Windows.Forms.Button();
            this.FlowLayoutPanelUpDown = new global::System.Windows.Forms.FlowLayoutPanel();
            this.ButtonUp = new global::System.Windows.Forms.Button();
            this.ButtonDown = new global::System.Windows.Forms.Button();
            this.TableLayoutPanelMain.SuspendLayout();
            this.FlowLayoutPanelAddRemove.SuspendLayout();
            this.FlowLayoutPanelUpDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // TableLayoutPanelMain
            // 
            this.TableLayoutPanelMain.ColumnCount = 4;
            this.TableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.TableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.TableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanelMain.Controls.Add(this.ListBoxAll, 0, 0);
            this.TableLayoutPanelMain.Controls.Add(this.FlowLayoutPanelAddRemove, 1, 0);
            this.TableLayoutPanelMain.Controls.Add(this.ListBoxSelected, 2, 0);
            this.TableLayoutPanelMain.Controls.Add(this.FlowLayoutPanelUpDown, 3, 0);
            this.TableLayoutPanelMain.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanelMain.Location = new global::System.Drawing.Point(0, 0);
            this.TableLayoutPanelMain.Margin = new global::System.Windows.Forms.Padding(0);
            this.TableLayoutPanelMain.Name = "TableLayoutPanelMain";
            this.TableLayoutPanelMain.RowCount = 1;
            this.TableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanelMain.Size = new global::System.Drawing.Size(500, 150);
            this.TableLayoutPanelMain.TabIndex = 0;
            // 
            // ListBoxAll
            // 
            this.ListBoxAll.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.ListBoxAll.IntegralHeight = false;
            this.ListBoxAll.Name = "ListBoxAll";
            this.ListBoxAll.SelectionMode = global::System.Windows.Forms.SelectionMode.MultiExtended;
            this.ListBoxAll.TabIndex = 0;
            this.ListBoxAll.DoubleClick += new global::System.EventHandler(this.ButtonAdd_Click);
            // 
            // FlowLayoutPanelAddRemove
            // 
            this.FlowLayoutPanelAddRemove.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            this.FlowLayoutPanelAddRemove.AutoSize = true;
            this.FlowLayoutPanelAddRemove.Controls.Add(this.ButtonAdd);
            this.FlowLayoutPanelAddRemove.Controls.Add(this.ButtonRemove);
            this.FlowLayoutPanelAddRemove.FlowDirection = global::System.Windows.Forms.FlowDirection.TopDown;
            this.FlowLayoutPanelAddRemove.Name = "FlowLayoutPanelAddRemove";
            this.FlowLayoutPanelAddRemove.TabIndex = 1;
            // 
            // ButtonAdd
            // 
            this.ButtonAdd.Name = "ButtonAdd";
            this.ButtonAdd.Size = new global::System.Drawing.Size(30, 23);
            this.ButtonAdd.TabIndex = 0;
            this.ButtonAdd.Text = ">";
            this.ButtonAdd.Click += new global::System.EventHandler(this.ButtonAdd_Click);
            // 
            // ButtonRemove
            // 
            this.ButtonRemove.Name = "ButtonRemove";
            this.ButtonRemove.Size = new global::System.Drawing.Size(30, 23);
            this.ButtonRemove.TabIndex = 1;
            this.ButtonRemove.Text = "<";
            this.ButtonRemove.Click += new global::System.EventHandler(this.ButtonRemove_Click);
            // 
            // ListBoxSelected
            // 
            this.ListBoxSelected.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.ListBoxSelected.IntegralHeight = false;
            this.ListBoxSelected.Name = "ListBoxSelected";
            this.ListBoxSelected.TabIndex = 2;
            this.ListBoxSelected.DoubleClick += new global::System.EventHandler(this.ButtonRemove_Click);
            // 
            // FlowLayoutPanelUpDown
            // 
            this.FlowLayoutPanelUpDown.Anchor = global::System.Windows.Forms.AnchorStyles.None;
            this.FlowLayoutPanelUpDown.AutoSize = true;
            this.FlowLayoutPanelUpDown.Controls.Add(this.ButtonUp);
            this.FlowLayoutPanelUpDown.Controls.Add(this.ButtonDown);
            this.FlowLayoutPanelUpDown.FlowDirection = global::System.Windows.Forms.FlowDirection.TopDown;
            this.FlowLayoutPanelUpDown.Name = "FlowLayoutPanelUpDown";
            this.FlowLayoutPanelUpDown.TabIndex = 3;
            // 
            // ButtonUp
            // 
            this.ButtonUp.Name = "ButtonUp";
            this.ButtonUp.Size = new global::System.Drawing.Size(50, 23);
            this.ButtonUp.TabIndex = 0;
            this.ButtonUp.Text = "Up";
            this.ButtonUp.Click += new global::System.EventHandler(this.ButtonUp_Click);
            // 
            // ButtonDown
            // 
            this.ButtonDown.Name = "ButtonDown";
            this.ButtonDown.Size = new global::System.Drawing.Size(50, 23);
            this.ButtonDown.TabIndex = 1;
            this.ButtonDown.Text = "Down";
            this.ButtonDown.Click += new global::System.EventHandler(this.ButtonDown_Click);
            // 
            // MyListBoxCollector
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanelMain);
            this.Name = "MyListBoxCollector";
            this.Size = new global::System.Drawing.Size(500, 150);
            this.TableLayoutPanelMain.ResumeLayout(false);
            this.TableLayoutPanelMain.PerformLayout();
            this.FlowLayoutPanelAddRemove.ResumeLayout(false);
            this.FlowLayoutPanelUpDown.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal global::System.Windows.Forms.TableLayoutPanel TableLayoutPanelMain;
        internal global::System.Windows.Forms.ListBox ListBoxAll;
        internal global::System.Windows.Forms.ListBox ListBoxSelected;
        internal global::System.Windows.Forms.FlowLayoutPanel FlowLayoutPanelAddRemove;
        internal global::System.Windows.Forms.Button ButtonAdd;
        internal global::System.Windows.Forms.Button ButtonRemove;
        internal global::System.Windows.Forms.FlowLayoutPanel FlowLayoutPanelUpDown;
        internal global::System.Windows.Forms.Button ButtonUp;
        internal global::System.Windows.Forms.Button ButtonDown;
    }
}
