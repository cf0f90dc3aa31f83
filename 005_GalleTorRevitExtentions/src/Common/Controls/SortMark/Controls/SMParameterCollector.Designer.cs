namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    public partial class SMParameterCollector : global::System.Windows.Forms.UserControl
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
            this.MyListBoxCollectorParameters = new MyListBoxCollector();
            this.TableLayoutPanelToleration = new global::System.Windows.Forms.TableLayoutPanel();
            this.LabelToleration = new global::System.Windows.Forms.Label();
            this.TextBoxToleration = new global::System.Windows.Forms.TextBox();
            this.TableLayoutPanelMain.SuspendLayout();
            this.TableLayoutPanelToleration.SuspendLayout();
            this.SuspendLayout();
            // 
            // TableLayoutPanelMain
            // 
            this.TableLayoutPanelMain.ColumnCount = 1;
            this.TableLayoutPanelMain.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanelMain.Controls.Add(this.MyListBoxCollectorParameters, 0, 0);
            this.TableLayoutPanelMain.Controls.Add(this.TableLayoutPanelToleration, 0, 1);
            this.TableLayoutPanelMain.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanelMain.Location = new global::System.Drawing.Point(0, 0);
            this.TableLayoutPanelMain.Margin = new global::System.Windows.Forms.Padding(0);
            this.TableLayoutPanelMain.Name = "TableLayoutPanelMain";
            this.TableLayoutPanelMain.RowCount = 2;
            this.TableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanelMain.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.TableLayoutPanelMain.Size = new global::System.Drawing.Size(500, 170);
            this.TableLayoutPanelMain.TabIndex = 0;
            // 
            // MyListBoxCollectorParameters
            // 
            this.MyListBoxCollectorParameters.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.MyListBoxCollectorParameters.Margin = new global::System.Windows.Forms.Padding(0);
            this.MyListBoxCollectorParameters.Name = "MyListBoxCollectorParameters";
            this.MyListBoxCollectorParameters.TabIndex = 0;
            this.MyListBoxCollectorParameters.ItemsChanged += new global::System.EventHandler(this.MyListBoxCollectorParameters_ItemsChanged);
            // 
            // TableLayoutPanelToleration
            // 
            this.TableLayoutPanelToleration.AutoSize = true;
            this.TableLayoutPanelToleration.ColumnCount = 2;
            this.TableLayoutPanelToleration.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanelToleration.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanelToleration.Controls.Add(this.LabelToleration, 0, 0);
            this.TableLayoutPanelToleration.Controls.Add(this.TextBoxToleration, 1, 0);
            this.TableLayoutPanelToleration.Name = "TableLayoutPanelToleration";
            this.TableLayoutPanelToleration.RowCount = 1;
            this.TableLayoutPanelToleration.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.TableLayoutPanelToleration.TabIndex = 1;
            // 
            // LabelToleration
            // 
            this.LabelToleration.Anchor = global::System.Windows.Forms.AnchorStyles.Left;
            this.LabelToleration.AutoSize = true;
            this.LabelToleration.Name = "LabelToleration";
            this.LabelToleration.TabIndex = 0;
            this.LabelToleration.Text = "Toleration:";
            // 
            // TextBoxToleration
            // 
            this.TextBoxToleration.Name = "TextBoxToleration";
            this.TextBoxToleration.Size = new global::System.Drawing.Size(80, 20);
            this.TextBoxToleration.TabIndex = 1;
            this.TextBoxToleration.TextChanged += new global::System.EventHandler(this.TextBoxToleration_TextChanged);
            // 
            // SMParameterCollector
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TableLayoutPanelMain);
            this.Name = "SMParameterCollector";
            this.Size = new global::System.Drawing.Size(500, 170);
            this.TableLayoutPanelToleration.ResumeLayout(false);
            this.TableLayoutPanelToleration.PerformLayout();
            this.TableLayoutPanelMain.ResumeLayout(false);
            this.TableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
        }

        internal global::System.Windows.Forms.TableLayoutPanel TableLayoutPanelMain;
        internal MyListBoxCollector MyListBoxCollectorParameters;
        internal global::System.Windows.Forms.TableLayoutPanel TableLayoutPanelToleration;
        internal global::System.Windows.Forms.Label LabelToleration;
        internal global::System.Windows.Forms.TextBox TextBoxToleration;
    }
}
