using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.BIDGUI.ElementViewController;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Ties a BidBrowserModify2 to the Revit view: the grid's menu isolates the selected rows' elements in the active
    /// view, unhides them again and shows them; the "Dynamic section box" check box in the given panel fits the 3D
    /// view's section box to the rows of the tree node and the picked rows. Each step runs in a transaction of its own.
    /// </summary>
    public class BidBrowserElementManagerModify2
    {
        public Document _document;
        public UIDocument _uidoc;
        public UIApplication _uiApp;
        public BidBrowserModify2 _bidBrowser;
        public string _objectColumnName;
        public List<Element> _hiddenElements = new List<Element>();
        public List<Element> _selectedElements = new List<Element>();
        public bool _linkedFile;
        public bool _deleteCompleted = true;
        public bool _modellesForm;
        public CheckBox _checkBoxDynamicSectionBox;
        public BidBrowserDynamicSectionBoxCreator _dynamicSectionBox;
        public bool _dynamicSectionBoxStatus;

        public BidBrowserElementManagerModify2(BidBrowserModify2 formBidBrowser, string elementObjectColumnName, UIApplication uiApp, Panel panel)
        {
            _bidBrowser = formBidBrowser;
            _objectColumnName = elementObjectColumnName;
            _uiApp = uiApp;
            _uidoc = uiApp.ActiveUIDocument;
            _document = _uidoc.Document;
            PanelForDynamicSectionBox = panel;

            AddMenuItem("menuItemShowElementById", (s, e) => ShowElement());
            AddMenuItem("menuItemIsolateSelectedElementsInActiveView", (s, e) =>
            {
                RetrieveSelectedRows();
                // Elements of linked files cannot be hidden in this view and are left out.
                IsolateElements(_selectedElements.Where(x => x.Document == _document).ToList(), _document.ActiveView);
            });
            AddMenuItem("menuItemUnhideHiddenElements", (s, e) => UnhideHiddenElements(_hiddenElements));

            _bidBrowser.TreeAfterSelect += _bidBrowser_TreeAfterSelect;
            // While rows are being deleted, tree selections do not refit the section box.
            _bidBrowser.BeforeDelete += (s, e) => _deleteCompleted = false;
            _bidBrowser.AfterDelete += (s, e) => _deleteCompleted = true;
            _bidBrowser.dataGridView.MouseUp += dataGridView_MouseUp;

            Form form = _bidBrowser.FindForm();
            if (form != null)
            {
                // A modeless window has no OK to wait for, so closing it always stores the check
                // box state.
                _modellesForm = !form.Modal;
                form.FormClosed += _form_FormClosed;
            }

            _checkBoxDynamicSectionBox = new CheckBox();
            _checkBoxDynamicSectionBox.Name = "checkBoxDynamicSectionBox";
            _checkBoxDynamicSectionBox.Text = Ac.Mui.Localization.GetString("checkBoxDynamicSectionBox");
            _checkBoxDynamicSectionBox.AutoSize = true;
            _checkBoxDynamicSectionBox.CheckedChanged += (s, e) => CreateDynamicSectionBox();
            if (PanelForDynamicSectionBox != null)
                PanelForDynamicSectionBox.Controls.Add(_checkBoxDynamicSectionBox);
            // the choice of this session's last window, once the manager (and a subclass) is set up
            bool sessionValue;
            // BeginInvoke throws when the handle does not exist yet, so without a handle the
            // stored choice is not restored. When it is restored, setting Checked fires
            // CheckedChanged, which runs CreateDynamicSectionBox.
            if (DynamicSectionBoxCreator.DynCheckboxpersistance.TryGetValue(ConfigAppDomain.GetComponentName(), out sessionValue) && sessionValue
                && _bidBrowser.IsHandleCreated)
                _bidBrowser.BeginInvoke(new Action(() => _checkBoxDynamicSectionBox.Checked = true));
        }

        public Panel PanelForDynamicSectionBox { get; set; }

        public CheckBox CheckBoxDynamicSectionBox
        {
            get { return _checkBoxDynamicSectionBox; }
        }

        private void AddMenuItem(string key, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Ac.Mui.Localization.GetString(key)) { Name = key };
            item.Click += click;
            _bidBrowser.GridContextMenu.Items.Add(item);
        }

        private void dataGridView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // Only a left click syncs Revit's selection and the box.
            SelectElementsInProject(true);
            _bidBrowser_ElementAfterSelect(_selectedElements.ToList());
        }

        /// <summary>The elements of the rows with a selected cell, read from the element column.</summary>
        public virtual void RetrieveSelectedRows()
        {
            // Rows are de-duplicated because several selected cells can share a row, and elements
            // because two rows can hold the same one. Without the element column the list is
            // empty. Values that are neither ElementInfoCS nor Element are dropped.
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
            // Only elements of this document have ids valid here; linked ones are left out. An
            // empty list clears Revit's selection.
            _uidoc.Selection.SetElementIds(_selectedElements.Where(x => x.Document == _document).Select(x => x.Id).ToList());
            if (refresh)
                _uidoc.RefreshActiveView();
        }

        /// <summary>Hides every other element of the view that can be hidden; the hidden ones are kept for the unhide.</summary>
        public virtual void IsolateElements(List<Element> elementsToIsolate, Autodesk.Revit.DB.View view)
        {
            Transaction transaction = new Transaction(_document, Ac.Mui.Localization.GetString("menuItemIsolateSelectedElementsInActiveView"));
            transaction.Start();
            // The previous isolation is undone first so the one kept for unhide stays the only
            // one. Elements deleted since then are skipped.
            ViewUtils.UnHideElements(view, _hiddenElements.Where(x => x.IsValidObject && x.IsHidden(view)).ToList());
            // Elements already hidden are excluded, so the unhide never reveals what was hidden
            // before.
            _hiddenElements = new FilteredElementCollector(_document, view.Id).WhereElementIsNotElementType()
                .Where(x => !elementsToIsolate.Any(s => s.Id == x.Id) && x.CanBeHidden(view) && !x.IsHidden(view)).ToList();
            ViewUtils.HideElements(view, _hiddenElements);
            transaction.Commit();
            _uidoc.RefreshActiveView();
        }

        public virtual void UnhideHiddenElements(List<Element> elements)
        {
            Autodesk.Revit.DB.View view = _document.ActiveView;
            // The list is built before the clear because the caller's list, usually
            // _hiddenElements, is emptied in place even when nothing is left to unhide.
            List<Element> hidden = elements.Where(x => x.IsValidObject && x.IsHidden(view)).ToList();
            elements.Clear();
            // No transaction is opened when nothing is hidden any more.
            if (hidden.Count == 0)
                return;
            Transaction transaction = new Transaction(_document, Ac.Mui.Localization.GetString("menuItemUnhideHiddenElements"));
            transaction.Start();
            ViewUtils.UnHideElements(view, hidden);
            transaction.Commit();
            _uidoc.RefreshActiveView();
        }

        /// <summary>Shows the selected rows' elements of the project in the view.</summary>
        public virtual void ShowElement()
        {
            RetrieveSelectedRows();
            ElementSet elementSet = new ElementSet();
            foreach (Element element in _selectedElements.Where(x => x.Document == _document))
                elementSet.Insert(element);
            _uidoc.ShowElements(elementSet);
        }

        /// <summary>Checked: the section box follows the rows from now on; unchecked: the view's own box comes back.</summary>
        public virtual void CreateDynamicSectionBox()
        {
            Transaction transaction = new Transaction(_document, Ac.Mui.Localization.GetString("checkBoxDynamicSectionBox"));
            transaction.Start();
            if (_checkBoxDynamicSectionBox.Checked)
            {
                _dynamicSectionBox = new BidBrowserDynamicSectionBoxCreator(_uidoc);
                // When the creator cannot make a box, the status stays false and later selections
                // leave the view alone.
                _dynamicSectionBoxStatus = !_dynamicSectionBox.cantCreate;
                if (_dynamicSectionBoxStatus)
                    _dynamicSectionBox.BoxLevelsWithSelectedElements(_bidBrowser.dataGridView, _objectColumnName, _document);
            }
            else
            {
                _dynamicSectionBoxStatus = false;
                // Null when the box was never checked, so there is nothing to reset.
                if (_dynamicSectionBox != null)
                    _dynamicSectionBox.ResetSectionBox();
            }
            transaction.Commit();
        }

        public virtual void _bidBrowser_TreeAfterSelect(object sender, EventArgs e)
        {
            // Skipped while a delete runs, since the rows are changing.
            if (!_dynamicSectionBoxStatus || !_deleteCompleted)
                return;
            Transaction transaction = new Transaction(_document, Ac.Mui.Localization.GetString("checkBoxDynamicSectionBox"));
            transaction.Start();
            _dynamicSectionBox.BoxLevelsWithSelectedElements(_bidBrowser.dataGridView, _objectColumnName, _document);
            transaction.Commit();
        }

        public virtual void _bidBrowser_ElementAfterSelect(List<Element> elements)
        {
            // An empty pick keeps the current box.
            if (!_dynamicSectionBoxStatus || elements.Count == 0)
                return;
            Transaction transaction = new Transaction(_document, Ac.Mui.Localization.GetString("checkBoxDynamicSectionBox"));
            transaction.Start();
            _dynamicSectionBox.BoxLevelsWithSelectedElement222(elements, _document);
            transaction.Commit();
        }

        /// <summary>A linked element picked with its host: the box is put around the point, the host shown.</summary>
        public virtual void _bidBrowser_ElementAfterSelectCutOpeningLinked(Element linkedElement, Element host, XYZ point, Level level = null)
        {
            if (!_dynamicSectionBoxStatus)
                return;
            Transaction transaction = new Transaction(_document, Ac.Mui.Localization.GetString("checkBoxDynamicSectionBox"));
            transaction.Start();
            _dynamicSectionBox.BoxLevelsAndPointWithSelectedElement(new List<Element> { linkedElement }, host, point, _document);
            transaction.Commit();
        }

        /// <summary>Closing keeps the check box's state for the session and gives the view back its elements and box.</summary>
        public virtual void _form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A modal window stores the choice only when closed with OK.
            if ((sender as Form).DialogResult == DialogResult.OK || _modellesForm)
                SetDynamicSectionBoxSessionValue();
            // Elements are unhidden before the box is reset, each in its own transaction.
            UnhideHiddenElements(_hiddenElements);
            if (_dynamicSectionBox != null)
            {
                Transaction transaction = new Transaction(_document, Ac.Mui.Localization.GetString("checkBoxDynamicSectionBox"));
                transaction.Start();
                _dynamicSectionBox.ResetSectionBox();
                transaction.Commit();
            }
        }

        public void SetDynamicSectionBoxSessionValue()
        {
            // Keyed by component name, so each tool keeps its own choice.
            DynamicSectionBoxCreator.DynCheckboxpersistance[ConfigAppDomain.GetComponentName()] = _checkBoxDynamicSectionBox.Checked;
        }
    }
}
