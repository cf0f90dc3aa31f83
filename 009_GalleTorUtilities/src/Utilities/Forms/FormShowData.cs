using System.Data;
using System.Linq;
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
            // a dialog result closes only a dialog: shown modeless, the form is closed by its Cancel (Close) button
            buttonCancel.Click += (sender, e) => { if (!Modal) Close(); };
        }

        /// <summary>
        /// A read-only list to choose from: the columns can be hidden, given widths and header texts one by
        /// one (in column order, each array may be shorter or null), and the column of index fillColumn
        /// takes the grid's width that is left (none when it is outside the columns).
        /// </summary>
        public FormShowData(DataView data, string caption, DataGridViewSelectionMode selectionMode, bool[] visibleColumns, int[] columnWidths, string[] headers, double fillColumn = -1)
            : this(data, caption, selectionMode, true, visibleColumns)
        {
            this.columnWidths = columnWidths;
            this.headers = headers;
            this.fillColumn = (int)fillColumn;
            dataGrid.CellDoubleClick += (sender, e) => ShowDataCellDoubleClick?.Invoke(this, e);
            SetColumns();
        }

        /// <summary>The list to choose from, in a form of the given size.</summary>
        public FormShowData(DataView data, string caption, DataGridViewSelectionMode selectionMode, bool[] visibleColumns, int[] columnWidths, string[] headers, double fillColumn, System.Drawing.Size size)
            : this(data, caption, selectionMode, visibleColumns, columnWidths, headers, fillColumn)
        {
            Size = size;
        }

        readonly bool[] visibleColumns;
        readonly int[] columnWidths;
        readonly string[] headers;
        readonly int fillColumn = -1;
        string selectColumn;
        object selectValue;

        /// <summary>A cell of the grid was double-clicked; the sender is the form.</summary>
        public event DataGridViewCellEventHandler ShowDataCellDoubleClick;

        /// <summary>A double-click on a row chooses it: the form closes with OK.</summary>
        public void EnableDoubleClick()
        {
            dataGrid.CellDoubleClick += (sender, e) => { if (e.RowIndex >= 0) { DialogResult = DialogResult.OK; Close(); } };
        }

        /// <summary>
        /// Selects the first row whose cell in the column holds the value (compared as text), now or once the
        /// grid is filled.
        /// </summary>
        public void SetSelectedRow(string columnName, object value)
        {
            selectColumn = columnName;
            selectValue = value;
            SelectRow();
        }

        void SelectRow()
        {
            if (selectColumn == null || !dataGrid.Columns.Contains(selectColumn))
                return;
            string text = System.Convert.ToString(selectValue);
            foreach (DataGridViewRow row in dataGrid.Rows)
            {
                if (System.Convert.ToString(row.Cells[selectColumn].Value) == text)
                {
                    dataGrid.ClearSelection();
                    row.Selected = true;
                    DataGridViewCell cell = row.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                    if (cell != null)
                        dataGrid.CurrentCell = cell;
                    return;
                }
            }
        }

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
            SetColumns();
        }

        void SetColumns()
        {
            for (int i = 0; visibleColumns != null && i < visibleColumns.Length && i < dataGrid.Columns.Count; i++)
                dataGrid.Columns[i].Visible = visibleColumns[i];
            for (int i = 0; columnWidths != null && i < columnWidths.Length && i < dataGrid.Columns.Count; i++)
                dataGrid.Columns[i].Width = columnWidths[i];
            for (int i = 0; headers != null && i < headers.Length && i < dataGrid.Columns.Count; i++)
                dataGrid.Columns[i].HeaderText = headers[i];
            if (fillColumn >= 0 && fillColumn < dataGrid.Columns.Count)
                dataGrid.Columns[fillColumn].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            SelectRow();
        }
    }
}
