/*
 * Keeps the Revit selection in step with the rows picked in a data grid, and isolates or restores
 * elements in the active view. InitializeConroller registers four context-menu commands and hooks
 * the grid's mouse events, the data control's before/after events for column selection and
 * deletion, and the form's closing event. On a left mouse release, the elements behind the
 * selected rows are read and selected in the active UI document. The _isLoaded and _execute flags
 * gate that step, so selection pauses while columns are chosen or rows are deleted. Isolation
 * records what it hides in HiddenElements and HiddenCategories, which the unhide and form-closing
 * paths later read to restore visibility.
 */
using Ac.Mui;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.ElementUtils;
using GalleTor.ElementExtentions;
using GalleTor.Global;
using GalleTor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.BIDGUI.ElementViewController
{
    // Synchrtonize the selection of the elements in data grid with the revit project
    public class ElementViewControl
    {

        #region -----Properties-----

        /// <summary>
        /// Supplies the current and active documents, view refresh, and the transaction and
        /// sub-transaction calls used by every Revit change made here.
        /// </summary>
        protected DocumentContainer _docHolder;
        private string _modelessDomainName = "";
        /// <summary>
        /// The getter prefers the attached data control's domain name; the backing field is used
        /// only when no data control was given. The value is passed to TaskExecutor for each queued
        /// task.
        /// </summary>
        public string ModelessDomainName
        {
            set { _modelessDomainName = value; }
            get
            {
                if (_bidData != null)
                {
                    return _bidData.ModelessDomainName;
                }
                else
                {
                    return _modelessDomainName;
                }
            }
        }

        /// <summary>
        /// When Modal, IsolateElements and UnhideHiddenElements open and commit their own named
        /// transaction; otherwise they only start and commit sub-transactions.
        /// </summary>
        public FormDialogType FormDialogType = FormDialogType.Modal;

        protected UserControls.UcBidData _bidData;
        /// <summary>
        /// Filled by SelectElementsInProject from the grid. Once that has run while loaded, it is
        /// an empty list rather than null when no elements are selected.
        /// </summary>
        protected List<Autodesk.Revit.DB.Element> _selectedElements;
        /// <summary>
        /// When true, a new isolation first restores the elements hidden by the previous one, so
        /// isolations do not accumulate.
        /// </summary>
        public bool UnhideOnIsolate = true;
        /// <summary>
        /// Switches UnhideHiddenElements from restoring the recorded elements to restoring every
        /// hidden element of the recorded categories.
        /// </summary>
        public bool UnhideCategoriesOnly = false;
        private List<Autodesk.Revit.DB.Element> _hiddenElements;
        /// <summary>
        /// Created on first access, so callers never see null.
        /// </summary>
        public List<Autodesk.Revit.DB.Element> HiddenElements
        {
            get
            {
                if (_hiddenElements == null)
                {
                    _hiddenElements = new List<Autodesk.Revit.DB.Element>();
                }
                return _hiddenElements;
            }
        }

        private List<Autodesk.Revit.DB.Category> _hiddenCategories;
        public List<Autodesk.Revit.DB.Category> HiddenCategories
        {
            get
            {
                if (_hiddenCategories == null)
                {
                    _hiddenCategories = new List<Autodesk.Revit.DB.Category>();
                }
                return _hiddenCategories;
            }
        }


        /// <summary>
        /// _isLoaded gates SelectElementsInProject, and _execute gates the grid mouse handlers;
        /// DisableSelection clears both, and EnableSelectionAndSelect sets both.
        /// </summary>
        public bool _isLoaded = false;
        public bool _execute = true;

        #endregion

        #region -----Constructors-----

        /// <summary>
        /// Leaves _bidData null, so ModelessDomainName falls back to its backing field, and methods
        /// that check _bidData skip their command updates.
        /// </summary>
        public ElementViewControl(DocumentContainer docHolder)
        {
            _docHolder = docHolder;
        }

        /// <summary>
        /// elementObjectColumnName is not stored or used here.
        /// </summary>
        public ElementViewControl(UserControls.UcBidData formBidBrowser, string elementObjectColumnName, DocumentContainer docHolder)
        {
            _bidData = formBidBrowser;
            _docHolder = docHolder;
        }

        #endregion

        #region -----Functions-----

        /// <summary>
        /// Each command is registered under a GlobalConstants name, with a tool strip item of the
        /// same name, so the name links the menu entry to its handler. _isLoaded is set only after
        /// all hooks are attached.
        /// </summary>
        public virtual void InitializeConroller()
        {
            // Add hooks
            if (_bidData.CommandsController != null)
            {

                //Add commands
                _bidData.CommandsController._commandManager.Commands.Add(new CommandManager.Command
                    (GlobalConstants.menuItemRefreshView, new CommandManager.Command.ExecuteHandler(menuItemRefreshView_Click)));

                _bidData.CommandsController._commandManager.Commands.Add(new CommandManager.Command
                    (GlobalConstants.menuItemShowElementById, new CommandManager.Command.ExecuteHandler(menuItemShowElementById_Click)));


                _bidData.CommandsController._commandManager.Commands.Add(new CommandManager.Command
                    (GlobalConstants.menuItemIsolateSelectedElementsInActiveView, new CommandManager.Command.ExecuteHandler(menuItemIsolateSelectedElementsInActiveView_Click)));


                _bidData.CommandsController._commandManager.Commands.Add(new CommandManager.Command
                    (GlobalConstants.menuItemUnhideHiddenElements, new CommandManager.Command.ExecuteHandler(menuItemUnhideHiddenElements_Click)));



                //Add ToolStripItems
                var tsMenuItem = CommandsController.BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemRefreshView, GlobalConstants.menuItemRefreshView, "", "");
                _bidData.CommandsController._contextMenuItems.Add(tsMenuItem.Name, tsMenuItem);



                var tsMenuItem2 = CommandsController.BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemShowElementById, GlobalConstants.menuItemShowElementById, "", "");
                _bidData.CommandsController._contextMenuItems.Add(tsMenuItem2.Name, tsMenuItem2);


                var tsMenuItem3 = CommandsController.BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemIsolateSelectedElementsInActiveView, GlobalConstants.menuItemIsolateSelectedElementsInActiveView, "", "");
                _bidData.CommandsController._contextMenuItems.Add(tsMenuItem3.Name, tsMenuItem3);


                var tsMenuItem4 = CommandsController.BidDataCommandsController.CreateToolStripMenuItem(GlobalConstants.menuItemUnhideHiddenElements, GlobalConstants.menuItemUnhideHiddenElements, "", "");
                _bidData.CommandsController._contextMenuItems.Add(tsMenuItem4.Name, tsMenuItem4);
            }

            // These pairs bracket column selection and deletion: selection is suspended before,
            // then re-enabled afterwards, and the grid's current selection is pushed to Revit.
            _bidData.BeforeSelectColumns += DisableSelection;
            _bidData.AfterSelectColumns += EnableSelectionAndSelect;
            _bidData.BeforeDelete += DisableSelection;
            _bidData.AfterDelete += EnableSelectionAndSelect;
            _bidData.dataGridView.MouseUp += dataGridView_MouseUp;
            _bidData.dataGridView.MouseDown += dataGridView_MouseDown;

            // FindForm returns null when the control is not yet placed on a form. The resulting
            // exception is swallowed, and the closing-time unhide is then not hooked.
            try
            {
                _bidData.FindForm().FormClosing += ElementViewControl_FormClosing;
            }
            catch
            {

            }

            _isLoaded = true;
        }

        /// <summary>
        /// Clearing _isLoaded on a left press makes any SelectElementsInProject call during the
        /// press do nothing; the matching release restores the flag and selects once.
        /// </summary>
        private void dataGridView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (_execute)
                {
                    _isLoaded = false;
                }
            }

        }

        /// <summary>
        /// Only the left button triggers selection, and only while _execute is set, so it is
        /// skipped between DisableSelection and EnableSelectionAndSelect.
        /// </summary>
        private void dataGridView_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (_execute)
                {
                    _isLoaded = true;
                    SelectElementsInProject(true);
                }
            }
        }


        //*****Commands********
        private void menuItemRefreshView_Click(object sender, EventArgs e)
        {
            try
            {
                // Any failure to refresh is ignored, so the menu command never raises.
                _docHolder.RefreshActiveView();
            }
            catch
            {

            }
        }

        public virtual void menuItemShowElementById_Click(object sender, EventArgs e)
        {
            ShowElement();
        }

        /// <summary>
        /// Re-reads the grid selection, then keeps only non-null elements that belong to the
        /// current project document, since linked elements cannot be shown from it. If _isLoaded is
        /// false, the previous _selectedElements is reused.
        /// </summary>
        public virtual void ShowElement()
        {
            try
            {
                SelectElementsInProject();

                Autodesk.Revit.DB.ElementSet eleSet = new Autodesk.Revit.DB.ElementSet();
                foreach (Autodesk.Revit.DB.Element element in _selectedElements)
                {
                    // A failure on one element skips only that element.
                    try
                    {
                        if (element != null && !DocumentUtils.IsElementLinked(element, _docHolder.CurrentProjectDocument))
                        {
                            eleSet.Insert(element);
                        }
                    }
                    catch
                    {
                    }
                }
                ViewUtils.ShowElements(_docHolder.ActiveUiDocument, eleSet);
            }
            catch
            {

            }
        }

        public virtual void menuItemIsolateSelectedElementsInActiveView_Click(object sender, EventArgs e)
        {
            // Isolation is queued through TaskExecutor under the domain name, rather than run
            // directly from the menu click.
            TaskExecutor.ExecuteTaskModalOrModless
                (() => { IsoleteSelectedElementsInDataGrid(); }, ModelessDomainName);
        }

        /// <summary>
        /// Isolates the grid's non-linked selection in the active view. Only when something was
        /// isolated does it enable the unhide command; an empty selection leaves the view and the
        /// command unchanged.
        /// </summary>
        public void IsoleteSelectedElementsInDataGrid()
        {

            try
            {
                SelectElementsInProject();

                List<Autodesk.Revit.DB.Element> elementsToIsolate = new List<Autodesk.Revit.DB.Element>();
                foreach (Autodesk.Revit.DB.Element element in _selectedElements)
                {
                    if (element != null && !DocumentUtils.IsElementLinked(element, _docHolder.CurrentProjectDocument))
                    {
                        elementsToIsolate.Add(element);
                    }
                }

                if (elementsToIsolate != null && elementsToIsolate.Count > 0)
                {
                    InitIsolateElements(elementsToIsolate);

                    if (_bidData != null &&
                        _bidData.CommandsController != null)
                    {
                        try
                        {
                            _bidData.CommandsController.EnableCommand(GlobalConstants.menuItemUnhideHiddenElements, true);
                        }
                        catch
                        {
                        }
                    }
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Targets the current document's active view; if there is none, nothing is hidden.
        /// </summary>
        public virtual void InitIsolateElements(List<Autodesk.Revit.DB.Element> elementsToIsolate)
        {
            try
            {
                Autodesk.Revit.DB.View currentView = _docHolder.CurrentProjectDocument.ActiveView;
                if (currentView != null)
                {
                    IsolateElements(elementsToIsolate, currentView);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Hides every other hideable, visible, non-linked instance in the view. Example: the view
        /// holds A, B, C and D, and D is already hidden; isolating [A] excludes A, skips D, and
        /// records and hides B and C. Recorded elements are appended to HiddenElements, so an
        /// earlier isolation's list is kept unless UnhideOnIsolate clears it first.
        /// </summary>
        public virtual void IsolateElements(List<Autodesk.Revit.DB.Element> elementsToIsolate, Autodesk.Revit.DB.View view)
        {
            if (FormDialogType == FormDialogType.Modal)
            {
                _docHolder.StartTransaction(Localization.GetString("menuItemIsolateSelectedElementsInActiveView"));
            }
            try
            {
                try
                {
                    _docHolder.StartSubTransaction();

                    // UnhideHiddenElements clears both lists after restoring, so this isolation
                    // records only its own hides.
                    if (UnhideOnIsolate && HiddenElements.Count > 0)
                    {
                        UnhideHiddenElements();
                    }

                    // The collector is scoped to the elements in this view, and element types are
                    // filtered out so that only instances are considered.
                    Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(view.Document, view.Id);
                    List<Autodesk.Revit.DB.ElementId> ids = GeneralUtils.ConvertToListOfIds(elementsToIsolate);
                    var allElements = collector.WhereElementIsNotElementType().Excluding(ids).ToElements();
                    foreach (Autodesk.Revit.DB.Element el in allElements)
                    {
                        if (!DocumentUtils.IsElementLinked(el, _docHolder.CurrentProjectDocument) &&
                            el.CanBeHidden(view) &&
                            !el.IsHidden(view))
                        {
                            HiddenElements.Add(el);
                            try
                            {
                                // Categories are kept unique by Id. An element with a null
                                // Category throws here; the exception is caught and the element
                                // stays recorded without a category.
                                if (!HiddenCategories.Any(c => c.Id == el.Category.Id))
                                {
                                    HiddenCategories.Add(el.Category);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }

                    try
                    {
                        ViewUtils.HideElements(view, HiddenElements);
                    }
                    catch
                    { }

                    // The sub-transaction is committed and the view regenerated before the cleanup
                    // below, so IsHidden reflects the hide just applied.
                    _docHolder.CommitSubTransaction();

                    _docHolder.RegenerateWithRefreshActiveView();

                    // Drops elements that did not actually end up hidden, so a later unhide
                    // touches only what this call hid.
                    HiddenElements.RemoveAll(x => x.IsHidden(view) == false);

                    if (FormDialogType == FormDialogType.Modal)
                    {
                        _docHolder.CommitTransaction();
                    }
                }
                catch
                {

                }
            }
            finally
            {
                // Runs on every exit path, including after an exception swallowed above, and calls
                // both commit methods again with a true argument.
                _docHolder.CommitSubTransaction(true);
                if (FormDialogType == FormDialogType.Modal)
                {
                    _docHolder.CommitTransaction(true);
                }
            }
        }

        private void menuItemUnhideHiddenElements_Click(object sender, EventArgs e)
        {
            UnhideHiddenElementsWithTask();
        }

        /// <summary>
        /// Acts only when individual elements are recorded, so a state with only categories
        /// recorded does nothing here. The unhide command is disabled right after the task is
        /// queued.
        /// </summary>
        public void UnhideHiddenElementsWithTask()
        {
            try
            {
                if (HiddenElements.Count > 0)
                {
                    TaskExecutor.ExecuteTaskModalOrModlessWithExternalEvent
                        (() => { UnhideHiddenElements(); }, ModelessDomainName);

                    if (_bidData != null &&
                        _bidData.CommandsController != null)
                    {
                        try
                        {
                            _bidData.CommandsController.EnableCommand(GlobalConstants.menuItemUnhideHiddenElements, false);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the restore immediately on the caller's thread, without TaskExecutor.
        /// </summary>
        public void UnhideHiddenElementsWithoutTask()
        {
            UnhideHiddenElements();
        }

        /// <summary>
        /// Gathers the elements that are still hidden in the current document's active view. It
        /// uses either the recorded elements or, when UnhideCategoriesOnly is set, every element of
        /// each recorded category. It then unhides them in one sub-transaction and clears both
        /// lists. If nothing is still hidden, the lists are kept.
        /// </summary>
        public void UnhideHiddenElements()
        {
            try
            {
                // Proceeds when elements are recorded, or when categories are recorded and the
                // category mode is on.
                if (!CollectionUtils.IsNullOrEmptyIList(HiddenElements) || (UnhideCategoriesOnly && !CollectionUtils.IsNullOrEmptyIList(HiddenCategories)))
                {
                    List<Autodesk.Revit.DB.Element> elementsToUnhide = new List<Autodesk.Revit.DB.Element>();
                    if (!UnhideCategoriesOnly)
                    {
                        foreach (Autodesk.Revit.DB.Element element in HiddenElements)
                        {
                            try
                            {
                                // Checks the view that is active now, which need not be the view
                                // in which the elements were hidden.
                                if (element != null && !DocumentUtils.IsElementLinked(element, _docHolder.CurrentProjectDocument) && element.IsHidden(_docHolder.CurrentProjectDocument.ActiveView))
                                {
                                    elementsToUnhide.Add(element);
                                }
                            }
                            catch { }
                        }
                    }

                    if (UnhideCategoriesOnly && !CollectionUtils.IsNullOrEmptyIList(HiddenCategories))
                    {
                        foreach (Autodesk.Revit.DB.Category category in HiddenCategories)
                        {
                            try
                            {
                                // Elements are collected from _docHolder.Doc, while the linked and
                                // hidden checks use CurrentProjectDocument.
                                var elementsOfCategory = CollectorUtils.GetElementsOfCategory(_docHolder.Doc, category);
                                if (!CollectionUtils.IsNullOrEmptyIList(elementsOfCategory))
                                {
                                    foreach (var element in elementsOfCategory)
                                    {
                                        try
                                        {
                                            if (element != null && !DocumentUtils.IsElementLinked(element, _docHolder.CurrentProjectDocument) && element.IsHidden(_docHolder.CurrentProjectDocument.ActiveView))
                                            {
                                                elementsToUnhide.Add(element);
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }

                    if (!CollectionUtils.IsNullOrEmptyIList(elementsToUnhide))
                    {
                        if (FormDialogType == FormDialogType.Modal)
                        {
                            _docHolder.StartTransaction(Localization.GetString("menuItemUnhideHiddenElements"));
                        }

                        // The lists are cleared inside the sub-transaction, after UnHideElements
                        // returns. If that call throws, the catch skips the clearing and the
                        // records remain for a retry.
                        _docHolder.StartSubTransaction();
                        ViewUtils.UnHideElements(_docHolder.CurrentProjectDocument.ActiveView, elementsToUnhide);
                        elementsToUnhide.Clear();

                        HiddenElements.Clear();
                        HiddenCategories.Clear();
                        _docHolder.CommitSubTransaction();

                        _docHolder.RegenerateWithRefreshActiveView();

                        if (FormDialogType == FormDialogType.Modal)
                        {
                            _docHolder.CommitTransaction();
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // As in IsolateElements, the commits run again with true on every exit path.
                _docHolder.CommitSubTransaction(true);
                if (FormDialogType == FormDialogType.Modal)
                {
                    _docHolder.CommitTransaction(true);
                }
            }
        }

        //*****Functions********
        public void DisableSelection(object sender, EventArgs e)
        {
            // With both flags off, the mouse handlers and SelectElementsInProject do nothing until
            // EnableSelectionAndSelect runs.
            _isLoaded = false;
            _execute = false;
        }

        public void EnableSelectionAndSelect(object sender, EventArgs e)
        {
            try
            {
                // The flags are set before the selection task is queued, because
                // SelectElementsInProject returns early while _isLoaded is false.
                _isLoaded = true;
                _execute = true;
                TaskExecutor.ExecuteTaskModalOrModless
                    (() => { SelectElementsInProject(true); }, ModelessDomainName);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the elements behind the grid's selected rows and selects them in the active UI
        /// document. When refresh is true, it also refreshes the active view. It does nothing while
        /// _isLoaded is false.
        /// </summary>
        public void SelectElementsInProject(bool refresh = false)
        {
            try
            {
                if (_isLoaded)
                {
                    _selectedElements = BidDataUtils.GetSelectedElements(_bidData.dataGridView);
                    // An empty grid selection leaves the Revit selection untouched and stores an
                    // empty list.
                    if (!CollectionUtils.IsNullOrEmpty(_selectedElements))
                    {
                        SelectionUtils.SelectElements(_docHolder.ActiveUiDocument, _selectedElements, true);
                    }
                    else
                    {
                        _selectedElements = new List<Autodesk.Revit.DB.Element>();
                    }

                    // Only the mouse-release path and the after-event path request a refresh.
                    if (refresh && _docHolder != null)
                    {
                        _docHolder.RefreshActiveView();
                    }
                }
            }
            catch
            {

            }
        }
        #endregion

        /// <summary>
        /// Restores visibility when the form closes, but only if individual elements are recorded;
        /// an exception while queuing the task is ignored.
        /// </summary>
        private void ElementViewControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (HiddenElements.Count > 0)
                {
                    TaskExecutor.ExecuteTaskModalOrModless
                        (() => { UnhideHiddenElements(); }, ModelessDomainName);
                }
            }
            catch
            {
            }
        }
    }
}
