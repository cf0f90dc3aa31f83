using System.Data;
using System.Windows.Forms;

namespace GalleTor.Utilities
{
    /// <summary>
    /// Shows a table in a grid, under a message line, with OK and Cancel. The columns can be hidden one by one
    /// (visibleColumns, in column order); the form opens at the mouse unless SetFormLocationByMouse is cleared.
    /// </summary>
    public partial class FormShowData : Form
    {
        public bool SetFormLocationByMouse = true;

        public FormShowData(DataView data, string caption, DataGridViewSelectionMode selectionMode, bool readOnly, bool[] visibleColumns = null)
        {
            InitializeComponent();
            Text = caption;
            labelMessage.Text = caption;
            dataGrid.SelectionMode = selectionMode;
            dataGrid.ReadOnly = readOnly;
            dataGrid.DataSource = data;
            this.visibleColumns = visibleColumns;
        }

        readonly bool[] visibleColumns;

        /// <summary>Hides the message line above the grid.</summary>
        public bool HideMessage
        {
            get => !labelMessage.Visible;
            set => labelMessage.Visible = !value;
        }

        void FormShowData_Load(object sender, System.EventArgs e)
        {
            if (SetFormLocationByMouse)
            {
                StartPosition = FormStartPosition.Manual;
                Location = Cursor.Position;
            }
        }

        void dataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            for (int i = 0; visibleColumns != null && i < visibleColumns.Length && i < dataGrid.Columns.Count; i++)
                dataGrid.Columns[i].Visible = visibleColumns[i];
        }
    }
}
