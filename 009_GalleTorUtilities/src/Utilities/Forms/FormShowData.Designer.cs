namespace GalleTor.Utilities
{
    partial class FormShowData
    {
        public System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
        public System.Windows.Forms.Button buttonOK;
        public System.Windows.Forms.Button buttonCancel;
        public System.Windows.Forms.DataGridView dataGrid;
        System.Windows.Forms.Label labelMessage;

        void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            // labelMessage
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelMessage.Height = 24;
            this.labelMessage.Name = "labelMessage";
            // dataGrid
            this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGrid_DataBindingComplete);
            // buttonOK, buttonCancel
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Text = "OK";
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // TableLayoutPanel1
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.ColumnCount = 2;
            this.TableLayoutPanel1.RowCount = 1;
            this.TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.TableLayoutPanel1.Height = 34;
            this.TableLayoutPanel1.Controls.Add(this.buttonOK, 0, 0);
            this.TableLayoutPanel1.Controls.Add(this.buttonCancel, 1, 0);
            // FormShowData
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(420, 360);
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.TableLayoutPanel1);
            this.Name = "FormShowData";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormShowData_Load);
        }
    }
}
