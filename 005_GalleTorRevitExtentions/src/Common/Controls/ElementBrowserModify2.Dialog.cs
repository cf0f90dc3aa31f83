using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The browser as a dialog's content (MODIFY2_Mapping): extra columns of the dialog's own beside the
    /// parameters, the grid's formatting and edit events, and the dialog's session state.
    /// </summary>
    public partial class ElementBrowserModify2
    {
        public BidBrowserElementManagerModify2 _bem;
        /// <summary>The "Dynamic section box" choice of the last dialog closed with OK in this session.</summary>
        public static bool dynamicCheckboxCheckedSessionVar;
        /// <summary>Columns of the dialog's own, added to the table after the parameters; the browser writes nothing of them to the model.</summary>
        public List<DataColumn> AdditionalSpecialColumns;

        public DataTable _dataTable
        {
            get { return bidBrowser._dataTable; }
        }

        public event DataGridViewCellFormattingEventHandler CellFormatting
        {
            add { bidBrowser.dataGridView.CellFormatting += value; }
            remove { bidBrowser.dataGridView.CellFormatting -= value; }
        }

        public event DataGridViewCellCancelEventHandler CellBeginEdit
        {
            add { bidBrowser.dataGridView.CellBeginEdit += value; }
            remove { bidBrowser.dataGridView.CellBeginEdit -= value; }
        }

        /// <summary>
        /// Sets the browser up as a dialog's content (the working files come with its controler): the extra columns of
        /// an earlier setup are dropped, and the helper columns are hidden whenever the grid is bound.
        /// </summary>
        public void Init(string categorySelectedParametersXmlFile)
        {
            AdditionalSpecialColumns = null;
            // a dialog's grid binds its columns only when it is shown, after the data source changed
            bidBrowser.dataGridView.DataBindingComplete -= HideHelperColumns;
            bidBrowser.dataGridView.DataBindingComplete += HideHelperColumns;
            VisibleChanged -= ShowSelectedNodeRows;
            VisibleChanged += ShowSelectedNodeRows;
            bidBrowser.dataGridView.DataError -= StorePickedComboItem;
            bidBrowser.dataGridView.DataError += StorePickedComboItem;
        }

        /// <summary>
        /// A combo cell whose shown text doesn't parse into its value (Mono's combo cell parses the text, not the
        /// picked item) takes the picked item's value member.
        /// </summary>
        private void StorePickedComboItem(object sender, DataGridViewDataErrorEventArgs e)
        {
            DataGridViewComboBoxCell cell = bidBrowser.dataGridView.CurrentCell as DataGridViewComboBoxCell;
            ComboBox comboBox = bidBrowser.dataGridView.EditingControl as ComboBox;
            if (cell != null && comboBox != null && comboBox.SelectedItem != null && !string.IsNullOrEmpty(cell.ValueMember))
                cell.Value = TypeDescriptor.GetProperties(comboBox.SelectedItem)[cell.ValueMember].GetValue(comboBox.SelectedItem);
        }

        /// <summary>
        /// When the dialog shows, the selected node's rows are shown again from the table, which the dialog may have
        /// filled after the browser was set up (Windows raises the tree's AfterSelect only then); selected rows stay selected.
        /// </summary>
        private void ShowSelectedNodeRows(object sender, EventArgs e)
        {
            TreeNode node = bidBrowser.treeView.SelectedNode;
            if (!Visible || node == null)
                return;
            HashSet<object> selected = new HashSet<object>(bidBrowser.dataGridView.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Cells[ElementsToDataTable.ColumnElement].Value));
            bidBrowser.treeView_AfterSelect(bidBrowser.treeView, new TreeViewEventArgs(node));
            foreach (DataGridViewRow row in bidBrowser.dataGridView.Rows)
                row.Selected = selected.Contains(row.Cells[ElementsToDataTable.ColumnElement].Value);
        }

        /// <summary>The categories whose elements the browser shows, in the documents given.</summary>
        public void SetSelectedCategories(List<Document> allDocuments, HashSet<ElementId> categories)
        {
            AllDocuments = allDocuments;
            Categories = categories;
        }

        /// <summary>Puts the extra columns into the table (a column moves over from an earlier table) and shows them.</summary>
        private void AddAdditionalSpecialColumns(DataTable table, List<string> visibleColumns)
        {
            if (AdditionalSpecialColumns == null)
                return;
            foreach (DataColumn column in AdditionalSpecialColumns)
            {
                if (column.Table != table)
                {
                    if (column.Table != null)
                        column.Table.Columns.Remove(column);
                    table.Columns.Add(column);
                }
                if (!visibleColumns.Contains(column.ColumnName))
                    visibleColumns.Add(column.ColumnName);
            }
        }

        private bool IsAdditionalSpecialColumn(string columnName)
        {
            return AdditionalSpecialColumns != null && AdditionalSpecialColumns.Any(c => c.ColumnName == columnName);
        }

        /// <summary>The grid's sort, row filter and cell filter taken when its data was last collected are applied again.</summary>
        public void RestoreFormState()
        {
            bidBrowser.SetUiData();
        }

        /// <summary>A value still being edited in the grid is dropped, so that closing the dialog writes nothing of it.</summary>
        public void ButtonCancelClicked()
        {
            bidBrowser.dataGridView.CancelEdit();
        }
    }
}
