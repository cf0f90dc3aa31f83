/*
 * Drives Revit view changes for an interference-check browser form: hiding everything except
 * chosen elements, restoring them, and fitting or resetting a dynamic section box as rows or tree
 * nodes are selected. Each overridden entry point only wraps its work in a closure and hands it to
 * _enqueTasksModeless, and the matching Task method later does the work inside a Revit Transaction
 * named _transactionName. The Task methods share one open transaction through trIsolate and share
 * the hidden-element list _hiddenElements with UnhideHiddenElementsTask, so isolating, unhiding
 * and closing the form must not overlap. The derived InterFerenceCheck_Bem handles tree selection
 * immediately, without the queue or a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using GalleTor.Geometry;
using GalleTor.Revit.Extentions;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.MepUtils;
using GalleTor.Utilities;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.Common.Controls;
using Autodesk.Revit.UI.Selection;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;

namespace GalleTor.Revit.Extentions.Utilities
{
    public class InterFerenceCheck_BidBrowserElementManager : BidBrowserElementManagerModify2
    {
        /// <summary>
        /// Default name taken from the localized resources; the constructor replaces it only when a
        /// non-blank name is passed.
        /// </summary>
        public string _transactionName = Ac.Mui.Localization.GetString("commandInterferenceCheck");
        /// <summary>
        /// Shared by every Task method, which set it back to null after a commit or rollback; a
        /// non-null, started value tells UnhideHiddenElementsTask to join the caller's transaction
        /// instead of opening and committing its own.
        /// </summary>
        public Transaction trIsolate = null;
        /// <summary>
        /// Set to true only around the code that unchecks the section box checkbox; while it is
        /// true, CreateDynamicSectionBoxTask returns without doing anything, so a nested call made
        /// during that change has no effect.
        /// </summary>
        public bool _changing = false;
        /// <summary>
        /// Receives each deferred closure; when it is null, every overridden entry point that
        /// depends on it does nothing at all.
        /// </summary>
        public Action<Action> _enqueTasksModeless;

        #region Constructor
        public InterFerenceCheck_BidBrowserElementManager(BidBrowserModify2 formBidBrowser,
                                                           string elementObjectColumnName,
                                                           UIApplication uiApp,
                                                           Panel panel,
                                                           string transactionName,
                                                           Action<Action> enqueTasksModeless)
                                                            : base(formBidBrowser, elementObjectColumnName, uiApp, panel)
        {
            if (!string.IsNullOrWhiteSpace(transactionName))
            {
                _transactionName = transactionName;
            }
            _enqueTasksModeless = enqueTasksModeless;
        }


        #endregion

        #region Isolate

        public override void IsolateElements(List<Element> elementsToIsolate, Autodesk.Revit.DB.View view)
        {
            if (_enqueTasksModeless != null)
            {
                _enqueTasksModeless(() =>
                {
                    IsolateElementsTask(elementsToIsolate, view);
                });
            }
        }

        /// <summary>
        /// The transaction is opened before the earlier isolation is undone, so the unhide runs as
        /// a sub-transaction inside it and the old hide and the new hide are committed together.
        /// </summary>
        public void IsolateElementsTask(List<Element> elementsToIsolate, Autodesk.Revit.DB.View view)
        {
            trIsolate = null;
            try
            {
                trIsolate = new Transaction(_document);
                trIsolate.Start(_transactionName);
                if (_hiddenElements.Count > 0)
                {
                    UnhideHiddenElementsTask(_hiddenElements);
                }
                // The collector is limited to the given view, and element types are excluded, so
                // only instances in that view are considered.
                var currViewElements = new FilteredElementCollector(view.Document, view.Id);
                var modelElements = currViewElements.WhereElementIsNotElementType().ToElements();
                foreach (var element in modelElements)
                {
                    if (element != null)
                    {
                        // Matching is done by UniqueId rather than by object reference. Elements
                        // that cannot be hidden, or that are already hidden, are left out, so
                        // restoring later does not reveal elements that were hidden before
                        // isolation.
                        if (!elementsToIsolate.Any(x => x.UniqueId == element.UniqueId)
                            && element.CanBeHidden(view)
                            && !element.IsHidden(view))
                        {
                            _hiddenElements.Add(element);
                        }
                    }
                }
                try
                {
                    // A failure here shows a message box and does not stop the method, so the rest
                    // of the steps and the commit still run.
                    ViewUtils.HideElements(view, _hiddenElements);
                }
                catch (Exception e)
                {
                    MessageBox.Show("ERROR: " + e.Message);
                }
                // Keeps only elements that really ended up hidden (null entries are kept), so a
                // later unhide touches only what this pass hid.
                _hiddenElements.RemoveAll(x => x != null ? !x.IsHidden(view) : false);
                elementsToIsolate.RemoveAll(x => x != null ? !x.IsHidden(view) : false);
                // The document is regenerated and the view refreshed before the commit, so the
                // user sees the change at once.
                _document.Regenerate();
                _uidoc.RefreshActiveView();
                trIsolate.Commit();
                trIsolate = null;
            }
            catch
            {
                // Any failure rolls back the whole isolation. Elements added to _hiddenElements
                // before the failure stay in the list.
                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.RollBack();
                    trIsolate = null;
                }
            }
        }

        public override void UnhideHiddenElements(List<Element> elements)
        {
            if (_enqueTasksModeless != null)
            {
                _enqueTasksModeless(() =>
                {
                    UnhideHiddenElementsTask(elements);
                });
            }
        }

        /// <summary>
        /// Restores visibility in the active view for the given elements and then empties the list.
        /// When the caller passes _hiddenElements, this also clears the shared isolation state.
        /// </summary>
        public void UnhideHiddenElementsTask(List<Element> elements)
        {
            SubTransaction subTransaction = null;
            bool iso = false;
            try
            {
                // An empty list does nothing and opens no transaction.
                if (elements.Count > 0)
                {
                    // Opens its own transaction only when no caller has one open; iso records
                    // that, so only a transaction opened here is committed here.
                    if (trIsolate == null)
                    {
                        trIsolate = new Transaction(_document);
                        trIsolate.Start(_transactionName);
                        iso = true;
                    }

                    // The sub-transaction groups the unhide steps so they can be undone on their
                    // own inside the outer transaction.
                    subTransaction = new SubTransaction(_document);
                    if (subTransaction.Start() == TransactionStatus.Started)
                    {
                        foreach (var element in elements)
                        {
                            if (element != null)
                            {
                                // Checks against the document's active view, not a view passed by
                                // the caller; elements that are no longer hidden are skipped.
                                if (element.IsHidden(_document.ActiveView))
                                {
                                    ViewUtils.UnHideElement(_document.ActiveView, element);
                                }
                            }
                        }

                        elements.Clear();

                        subTransaction.Commit();
                        _document.Regenerate();
                        _uidoc.RefreshActiveView();

                        // When the outer transaction belongs to the caller, it is left open for
                        // the caller to commit.
                        if (iso && trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                        {
                            trIsolate.Commit();
                            trIsolate = null;
                        }
                    }
                }
            }
            catch
            {
                if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                {
                    subTransaction.RollBack();
                }
                if (iso && trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.Commit();
                    trIsolate = null;
                }
            }
        }

        #endregion

        #region Buttons
        /// <summary>
        /// Zooms to the rows selected in the browser. When _linkedFile is set, no element is added,
        /// so an empty set is passed to ShowElements. Errors are ignored.
        /// </summary>
        public override void ShowElement()
        {
            try
            {
                base.RetrieveSelectedRows();
                ElementSet elementSet = new ElementSet();
                foreach (var element in _selectedElements)
                {
                    if (element != null && !_linkedFile)
                    {
                        elementSet.Insert(element);
                    }
                }
                _uiApp.ActiveUIDocument.ShowElements(elementSet);
            }
            catch
            {
            }
        }

        public override void CreateDynamicSectionBox()
        {
            if (_enqueTasksModeless != null)
            {
                _enqueTasksModeless(() =>
                {
                    CreateDynamicSectionBoxTask();
                });
            }
        }

        /// <summary>
        /// When the checkbox is checked, a new section box creator is built; when it cannot create
        /// a box, or the browser tree has no nodes, the checkbox is unchecked under the _changing
        /// guard. When the checkbox is unchecked, the existing box is reset. An exception rolls
        /// back the transaction.
        /// </summary>
        public void CreateDynamicSectionBoxTask()
        {
            try
            {
                if (!_changing)
                {
                    trIsolate = null;
                    trIsolate = new Transaction(_document);
                    try
                    {
                        // Failure to start, such as when another transaction is already open, is
                        // ignored; the commit below runs only if this start succeeded.
                        trIsolate.Start(_transactionName);

                    }
                    catch
                    {
                    }
                    if (_checkBoxDynamicSectionBox != null)
                    {
                        if (_checkBoxDynamicSectionBox.Checked)
                        {
                            _dynamicSectionBox = new BidBrowserDynamicSectionBoxCreator(_uidoc);
                            if (_dynamicSectionBox.cantCreate)
                            {
                                _changing = true;
                                _checkBoxDynamicSectionBox.Checked = false;
                                _changing = false;
                            }

                            try
                            {
                                if (_bidBrowser != null && _bidBrowser.TreeView != null && _bidBrowser.TreeView.Nodes != null && _bidBrowser.TreeView.Nodes.Count == 0)
                                {
                                    _changing = true;
                                    _checkBoxDynamicSectionBox.Checked = false;
                                    _changing = false;
                                }
                            }
                            catch { }

                            _dynamicSectionBoxStatus = true;
                        }
                        else
                        {
                            _dynamicSectionBox.ResetSectionBox();
                            _uidoc.RefreshActiveView();
                            _dynamicSectionBoxStatus = false;
                        }
                    }

                    if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                    {
                        trIsolate.Commit();
                        trIsolate = null;
                    }
                }
            }
            catch
            {
                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.RollBack();
                    trIsolate = null;
                }
            }
        }

        #endregion

        #region Events
        public override void _bidBrowser_TreeAfterSelect(object sender, EventArgs e)
        {
            if (_enqueTasksModeless != null)
            {
                _enqueTasksModeless(() =>
                {
                    _bidBrowser_TreeAfterSelectTask(sender, e);
                });
            }
        }

        /// <summary>
        /// Refits the section box to the grid rows only while the dynamic box is on and
        /// _deleteCompleted is set. When the box is off, an existing box is reset instead.
        /// </summary>
        public void _bidBrowser_TreeAfterSelectTask(object sender, EventArgs e)
        {
            trIsolate = null;
            try
            {
                try
                {
                    // A failed start is ignored, so the section box work then runs without a
                    // transaction of this method's own, and nothing is committed below.
                    trIsolate = new Transaction(_document);
                    trIsolate.Start(_transactionName);
                }
                catch
                {
                }

                if (_dynamicSectionBoxStatus)
                {
                    if (_deleteCompleted)
                    {
                        _dynamicSectionBox.BoxLevelsWithSelectedElements(_bidBrowser.dataGridView, _objectColumnName, _document);
                    }
                }
                else if (_dynamicSectionBox != null)
                {
                    _dynamicSectionBox.ResetSectionBox();
                    _uidoc.RefreshActiveView();
                }

                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.Commit();
                    trIsolate = null;
                }
            }
            catch
            {
                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.RollBack();
                    trIsolate = null;
                }
            }
        }

        public override void _bidBrowser_ElementAfterSelect(List<Element> elements)
        {
            if (_enqueTasksModeless != null)
            {
                _enqueTasksModeless(() =>
                {
                    _bidBrowser_ElementAfterSelectTask(elements);
                });
            }
        }

        /// <summary>
        /// Fits the section box to the selected elements when the dynamic box is on, otherwise
        /// resets it. The inner catch means a failure while boxing still leads to a commit of the
        /// outer transaction.
        /// </summary>
        public void _bidBrowser_ElementAfterSelectTask(List<Element> elements)
        {
            trIsolate = null;
            try
            {
                trIsolate = new Transaction(_document);
                trIsolate.Start(_transactionName);

                try
                {
                    if (_dynamicSectionBoxStatus)
                    {
                        try
                        {
                            // Linked elements are removed from the caller's own list, so only
                            // host-document elements shape the box. If this filter throws, the
                            // list is left unchanged.
                            elements.RemoveAll(x => ElementUtils.DocumentUtils.IsElementLinked(x, _uidoc.Document) == true);
                        }
                        catch { }

                        _dynamicSectionBox.BoxLevelsWithSelectedElement222(elements, _document);
                    }
                    else if (_dynamicSectionBox != null)
                    {
                        _dynamicSectionBox.ResetSectionBox();
                        _uidoc.RefreshActiveView();
                    }
                }
                catch { }

                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.Commit();
                    trIsolate = null;
                }
            }
            catch
            {
                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.RollBack();
                    trIsolate = null;
                }
            }
        }

        public override void _bidBrowser_ElementAfterSelectCutOpeningLinked(Element linkedElement, Element host, XYZ point, Level level = null)
        {
            if (_enqueTasksModeless != null)
            {
                _enqueTasksModeless(() =>
                {
                    _bidBrowser_ElementAfterSelectCutOpeningLinkedTask(linkedElement, host, point, level);
                });
            }
        }

        /// <summary>
        /// Fits the box around the given linked element together with its host and the point, using
        /// the same commit and rollback pattern as the other selection handlers.
        /// </summary>
        public void _bidBrowser_ElementAfterSelectCutOpeningLinkedTask(Element linkedElement, Element host, XYZ point, Level level = null)
        {
            trIsolate = null;
            try
            {
                trIsolate = new Transaction(_document);
                trIsolate.Start(_transactionName);
                try
                {
                    if (_dynamicSectionBoxStatus)
                    {
                        _dynamicSectionBox.BoxLevelsAndPointWithSelectedElement(new List<Element> { linkedElement }, host, point, _document);
                    }
                    else if (_dynamicSectionBox != null)
                    {
                        _dynamicSectionBox.ResetSectionBox();
                        _uidoc.RefreshActiveView();
                    }
                }
                catch { }

                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.Commit();
                    trIsolate = null;
                }
            }
            catch
            {
                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.RollBack();
                    trIsolate = null;
                }
            }
        }

        public override void _form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_enqueTasksModeless != null)
            {
                _enqueTasksModeless(() =>
                {
                    _form_FormClosedTask(sender, e);
                });
            }
        }

        /// <summary>
        /// Saves the section box session value, then opens or restarts trIsolate, hands the unhide
        /// to ExternalEventExecutor, resets the section box and commits.
        /// </summary>
        public void _form_FormClosedTask(object sender, FormClosedEventArgs e)
        {
            try
            {
                // If sender is not a Form, the cast gives null, the exception is swallowed and the
                // session value is not saved.
                if ((sender as Form).DialogResult == DialogResult.OK || _modellesForm)
                {
                    try
                    {
                        SetDynamicSectionBoxSessionValue();
                    }
                    catch { }
                }
            }
            catch { }

            if (trIsolate == null)
            {
                try
                {
                    trIsolate = new Transaction(_document);
                    trIsolate.Start(_transactionName);
                }
                catch { }
            }
            else
            {
                try
                {
                    // Restarts an existing transaction object that is no longer running, so the
                    // reset below runs inside a transaction.
                    if (trIsolate != null && trIsolate.GetStatus() != TransactionStatus.Started)
                    {
                        trIsolate.Start(_transactionName);
                    }
                }
                catch { }
            }

            try
            {
                if (_hiddenElements != null && _hiddenElements.Count > 0)
                {
                    // The unhide is queued rather than run here, so it runs later in its own pass.
                    // If this method commits and clears trIsolate first, the queued call opens its
                    // own transaction.
                    ExternalEventExecutor.EnqueueTask(() => UnhideHiddenElementsTask(_hiddenElements));
                }

                if (_dynamicSectionBox != null)
                {
                    _dynamicSectionBox.ResetSectionBox();
                    _uidoc.RefreshActiveView();
                }

                // Commits whatever this method started or restarted; on failure, the catch below
                // rolls it back.
                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.Commit();
                    trIsolate = null;
                }
            }
            catch
            {
                if (trIsolate != null && trIsolate.GetStatus() == TransactionStatus.Started)
                {
                    trIsolate.RollBack();
                    trIsolate = null;
                }
            }
        }

        /// <summary>
        /// Refreshes the view after the base class reads the selected rows; refresh errors are
        /// ignored so the selection result is kept.
        /// </summary>
        public override void RetrieveSelectedRows()
        {
            base.RetrieveSelectedRows();
            try
            {
                _uidoc.RefreshActiveView();
            }
            catch { }
        }
        #endregion
    }


    /// <summary>
    /// Same manager, but tree selection refits or resets the section box at once, without the task
    /// queue, its own transaction or the _deleteCompleted check.
    /// </summary>
    public class InterFerenceCheck_Bem : InterFerenceCheck_BidBrowserElementManager
    {
        #region Constructor
        public InterFerenceCheck_Bem(BidBrowserModify2 formBidBrowser,
                                     string elementObjectColumnName,
                                     UIApplication uiApp,
                                     Panel panel,
                                     string transactionName,
                                     Action<Action> enqueTasksModeless) : base(formBidBrowser, elementObjectColumnName, uiApp, panel, transactionName, enqueTasksModeless)
        { }
        #endregion

        #region Events
        /// <summary>
        /// Runs synchronously on the caller's thread, and any error is swallowed, leaving the box
        /// as it was.
        /// </summary>
        public override void _bidBrowser_TreeAfterSelect(object sender, EventArgs e)
        {
            try
            {
                if (_dynamicSectionBoxStatus)
                {
                    _dynamicSectionBox.BoxLevelsWithSelectedElements(_bidBrowser.dataGridView, _objectColumnName, _document);
                }
                else if (_dynamicSectionBox != null)
                {
                    _dynamicSectionBox.ResetSectionBox();
                    _uidoc.RefreshActiveView();
                }
            }
            catch { }
        }

        #endregion
    }
}
