namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    partial class FormBidData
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
            this.bidData = new GalleTor.Revit.Extentions.BIDGUI.UserControls.UcBidData();
            this.SuspendLayout();
            // 
            // bidData
            // 
            this.bidData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bidData.Location = new System.Drawing.Point(0, 0);
            this.bidData.Name = "bidData";
            this.bidData.Size = new System.Drawing.Size(1000, 600);
            this.bidData.TabIndex = 0;
            // 
            // FormBidData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Controls.Add(this.bidData);
            this.Name = "FormBidData";
            this.Text = "BID Data";
            this.ResumeLayout(false);
        }

        public GalleTor.Revit.Extentions.BIDGUI.UserControls.UcBidData bidData;
    }
}
