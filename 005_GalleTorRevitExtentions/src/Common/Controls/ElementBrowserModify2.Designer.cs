namespace GalleTor.Revit.Extentions.Common.Controls
{
    partial class ElementBrowserModify2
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
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelTopControls = new System.Windows.Forms.TableLayoutPanel();
            this.labelNumberOfRows = new System.Windows.Forms.Label();
            this.labelNumberOfRowsValue = new System.Windows.Forms.Label();
            this.bidBrowser = new GalleTor.Revit.Extentions.Common.Controls.BidBrowserModify2();
            this.tableLayoutPanelMain.SuspendLayout();
            this.tableLayoutPanelTopControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.ColumnCount = 1;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelTopControls, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.bidBrowser, 0, 1);
            this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 2;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.TabIndex = 0;
            // 
            // tableLayoutPanelTopControls
            // 
            this.tableLayoutPanelTopControls.AutoSize = true;
            this.tableLayoutPanelTopControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelTopControls.ColumnCount = 3;
            this.tableLayoutPanelTopControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelTopControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelTopControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelTopControls.Controls.Add(this.labelNumberOfRows, 0, 0);
            this.tableLayoutPanelTopControls.Controls.Add(this.labelNumberOfRowsValue, 1, 0);
            this.tableLayoutPanelTopControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelTopControls.Name = "tableLayoutPanelTopControls";
            this.tableLayoutPanelTopControls.RowCount = 1;
            this.tableLayoutPanelTopControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelTopControls.TabIndex = 0;
            // 
            // labelNumberOfRows
            // 
            this.labelNumberOfRows.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelNumberOfRows.AutoSize = true;
            this.labelNumberOfRows.Name = "labelNumberOfRows";
            this.labelNumberOfRows.Text = "Number of rows:";
            // 
            // labelNumberOfRowsValue
            // 
            this.labelNumberOfRowsValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelNumberOfRowsValue.AutoSize = true;
            this.labelNumberOfRowsValue.Name = "labelNumberOfRowsValue";
            this.labelNumberOfRowsValue.Text = "0";
            // 
            // bidBrowser
            // 
            this.bidBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bidBrowser.Name = "bidBrowser";
            this.bidBrowser.TabIndex = 1;
            // 
            // ElementBrowserModify2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "ElementBrowserModify2";
            this.Size = new System.Drawing.Size(900, 550);
            this.tableLayoutPanelTopControls.ResumeLayout(false);
            this.tableLayoutPanelTopControls.PerformLayout();
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        public System.Windows.Forms.TableLayoutPanel tableLayoutPanelTopControls;
        public System.Windows.Forms.Label labelNumberOfRows;
        public System.Windows.Forms.Label labelNumberOfRowsValue;
        public BidBrowserModify2 bidBrowser;
    }
}
