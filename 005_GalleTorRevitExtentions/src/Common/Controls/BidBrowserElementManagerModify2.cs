using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Ties a BidBrowserModify2 to the Revit document: the selected rows' elements become Revit's selection, and
    /// the "Dynamic section box" check box sits in the given panel, ticked as it was last left in the session.
    /// </summary>
    public class BidBrowserElementManagerModify2
    {
        public Document _document;
        public UIDocument _uidoc;
        public UIApplication _uiApp;
        public BidBrowserModify2 _bidBrowser;
        public string _objectColumnName;
        public List<Element> _selectedElements = new List<Element>();
        public CheckBox _checkBoxDynamicSectionBox;

        public BidBrowserElementManagerModify2(BidBrowserModify2 formBidBrowser, string elementObjectColumnName, UIApplication uiApp, Panel panel)
        {
            _bidBrowser = formBidBrowser;
            _objectColumnName = elementObjectColumnName;
            _uiApp = uiApp;
            _uidoc = uiApp.ActiveUIDocument;
            _document = _uidoc.Document;
            PanelForDynamicSectionBox = panel;

            _checkBoxDynamicSectionBox = new CheckBox();
            _checkBoxDynamicSectionBox.Name = "checkBoxDynamicSectionBox";
            _checkBoxDynamicSectionBox.Text = Ac.Mui.Localization.GetString("checkBoxDynamicSectionBox");
            _checkBoxDynamicSectionBox.AutoSize = true;
            _checkBoxDynamicSectionBox.Checked = ElementBrowserModify2.dynamicCheckboxCheckedSessionVar;
            if (PanelForDynamicSectionBox != null)
                PanelForDynamicSectionBox.Controls.Add(_checkBoxDynamicSectionBox);
        }

        public Panel PanelForDynamicSectionBox { get; set; }

        public CheckBox CheckBoxDynamicSectionBox
        {
            get { return _checkBoxDynamicSectionBox; }
        }

        /// <summary>The elements of the rows with a selected cell, read from the element column.</summary>
        public virtual void RetrieveSelectedRows()
        {
            _selectedElements = _bidBrowser.dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct()
                .Where(r => _bidBrowser.dataGridView.Columns.Contains(_objectColumnName))
                .Select(r => r.Cells[_objectColumnName].Value)
                .Select(v => v is ElementInfoCS ? ((ElementInfoCS)v).Element : v as Element)
                .Where(x => x != null).Distinct().ToList();
        }

        /// <summary>The selected rows' elements of the project become Revit's selection.</summary>
        public void SelectElementsInProject(bool refresh)
        {
            RetrieveSelectedRows();
            _uidoc.Selection.SetElementIds(_selectedElements.Where(x => x.Document == _document).Select(x => x.Id).ToList());
            if (refresh)
                _uidoc.RefreshActiveView();
        }
    }
}
