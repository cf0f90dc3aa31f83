using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Global;
using GalleTor.Revit.Extentions.BIDGUI.ElementViewController;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The BID grid's section box creator for the element browser: it works inside the caller's transaction and
    /// takes the rows of the browser's grid.
    /// </summary>
    public class BidBrowserDynamicSectionBoxCreator : DynamicSectionBoxCreator
    {
        public BidBrowserDynamicSectionBoxCreator(UIDocument uidoc) : base(new DocumentContainer(uidoc.Application))
        {
            FormDialogType = FormDialogType.Modal;
        }

        /// <summary>Fits the box between the levels of the grid's rows (their elements in the column named).</summary>
        public void BoxLevelsWithSelectedElements(DataGridView dataGridView, string elementColumnName, Document document)
        {
            DefinedDataGridView = dataGridView;
            DefinedDataGridViewElementColumn = elementColumnName;
            BoxLevelsWithSelectedElements();
        }
    }
}
