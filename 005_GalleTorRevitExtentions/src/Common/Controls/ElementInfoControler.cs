using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>The element browser's menu states that depend on the rows' elements.</summary>
    public class ElementInfoControler
    {
        /// <summary>
        /// Delete Rows is enabled when rows are selected and each selected row's element (hidden column
        /// ZALTEZAElementHid) is one of the active document's, not of a linked one.
        /// </summary>
        public static void EnableElementDeleteMenu(ref ToolStripMenuItem menuItem, DataGridView dataGridView, UIApplication uiApp)
        {
            List<DataGridViewRow> rows = dataGridView.SelectedRows.Cast<DataGridViewRow>().ToList();
            Document document = uiApp == null || uiApp.ActiveUIDocument == null ? null : uiApp.ActiveUIDocument.Document;
            menuItem.Enabled = rows.Count > 0 && document != null && dataGridView.Columns.Contains(GlobalConstantsBid.BidBrowserField_ZALTEZAElementHid)
                && rows.All(r =>
                {
                    object value = r.Cells[GlobalConstantsBid.BidBrowserField_ZALTEZAElementHid].Value;
                    Element element = value is ElementInfoCS info ? info.Element : value as Element;
                    return element != null && element.Document == document && !(value is ElementInfoCS readOnly && readOnly.ReadOnly);
                });
        }
    }
}
