namespace GalleTor.Revit.Extentions.Common.Forms
{
    partial class FormElementBrowser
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
            this.elementBrowser = new GalleTor.Revit.Extentions.Common.Controls.ElementBrowserModify2();
            this.SuspendLayout();
            // 
            // elementBrowser
            // 
            this.elementBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementBrowser.Location = new System.Drawing.Point(0, 0);
            this.elementBrowser.Name = "elementBrowser";
            this.elementBrowser.Size = new System.Drawing.Size(1000, 600);
            this.elementBrowser.TabIndex = 0;
            // 
            // FormElementBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Controls.Add(this.elementBrowser);
            this.Name = "FormElementBrowser";
            this.Text = "Element Browser";
            this.ResumeLayout(false);
        }

        public GalleTor.Revit.Extentions.Common.Controls.ElementBrowserModify2 elementBrowser;
    }
}
