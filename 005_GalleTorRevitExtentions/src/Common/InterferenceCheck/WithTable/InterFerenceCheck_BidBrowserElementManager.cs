/*
 * Drives a grid browser over a Revit document for interference checks. It hides every other
 * element of a view so chosen ones stand out, restores them, zooms to selected rows, and fits or
 * resets a dynamic section box. Each entry point opens the shared trIsolate transaction, makes its
 * model changes, then commits, or rolls back on any exception, which is swallowed.
 * UnhideHiddenElements checks trIsolate to tell whether it runs inside a caller's transaction or
 * must open and close its own. The _hiddenElements list holds what IsolateElements hid until the
 * next isolation or the form closing restores it.
 */
namespace GalleTor.Revit.Extentions.Common.InterferenceCheck.WithTable
{
    using Ac.Mui;
    using GalleTor.ElementUtils;
    using GalleTor.Revit.Extentions.Common.Controls;
    using Autodesk.Revit.DB;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class InterFerenceCheck_BidBrowserElementManager : BidBrowserElementManagerModify2
    {
        /// <summary>
        /// Transaction shared by every method here and set back to null after each commit or
        /// rollback. UnhideHiddenElements treats a non-null value as an outer transaction that it
        /// must not commit.
        /// </summary>
        private Autodesk.Revit.DB.Transaction trIsolate;

        public InterFerenceCheck_BidBrowserElementManager(BidBrowserModify2 formBidBrowser, string elementObjectColumnName, Autodesk.Revit.UI.UIApplication uiApp, System.Windows.Forms.Panel panel) : base(formBidBrowser, elementObjectColumnName, uiApp, panel)
        {
        }

        /// <summary>
        /// Hides, in one transaction, every element of the view that is not in elementsToIsolate,
        /// after first restoring whatever the previous call hid. Any failure rolls the whole
        /// transaction back and is swallowed, so the caller gets no signal.
        /// </summary>
        public override void IsolateElements(System.Collections.Generic.List<Autodesk.Revit.DB.Element> elementsToIsolate, Autodesk.Revit.DB.View view)
        {
            this.trIsolate = null;
            try
            {
                this.trIsolate = new Autodesk.Revit.DB.Transaction(this._document);
                this.trIsolate.Start(Ac.Mui.Localization.GetString("commandInterferenceCheck"));
                if (this._hiddenElements.Count > 0)
                {
                    // This runs inside trIsolate, so UnhideHiddenElements only opens a
                    // subtransaction. It also clears _hiddenElements, so the list starts empty
                    // before new elements are added; otherwise it would still hold the previous
                    // isolation's elements.
                    this.UnhideHiddenElements(this._hiddenElements);
                }
                Autodesk.Revit.DB.FilteredElementCollector filteredElementCollector = new Autodesk.Revit.DB.FilteredElementCollector(view.Document, view.Id);
                // The collector is scoped to the view, and element types are skipped, so only
                // instances in that view are considered.
                System.Collections.Generic.ICollection<Autodesk.Revit.DB.Element> collection = filteredElementCollector.WhereElementIsNotElementType().ToElements();
                using (System.Collections.Generic.IEnumerator<Autodesk.Revit.DB.Element> enumerator = collection.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Autodesk.Revit.DB.Element element = enumerator.Current;
                        // An element is queued only if it is not one to keep, the view allows
                        // hiding it, and it is not already hidden. Elements that were hidden
                        // beforehand never enter the list, so closing the form later leaves them
                        // hidden. Example: a view holding walls A, B and C with elementsToIsolate
                        // = [A] queues B and C.
                        if (!elementsToIsolate.Contains(element) && element.CanBeHidden(view) && !element.IsHidden(view))
                        {
                            this._hiddenElements.Add(element);
                        }
                    }
                }
                // A hiding failure is only reported in a message box. The method goes on and
                // commits whatever state the view is in.
                try
                {
                    ViewUtils.HideElements<Autodesk.Revit.DB.Element>(view, this._hiddenElements);
                }
                catch (System.Exception ex)
                {
                   System.Windows.Forms.MessageBox.Show("ERROR: " +  ex.Message);
                }
                // Keeps only the elements that actually ended up hidden, so the list matches the
                // view after a partial or failed hide.
                this._hiddenElements.RemoveAll(x => x != null && !x.IsHidden(view));
                elementsToIsolate.RemoveAll(x => x != null && !x.IsHidden(view));
                // Regenerates and redraws inside the transaction, then commits and clears
                // trIsolate so the next call starts fresh.
                this._document.Regenerate();
                this._uidoc.RefreshActiveView();
                this.trIsolate.Commit();
                this.trIsolate = null;
            }
            catch
            {
                if (this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    this.trIsolate.RollBack();
                    this.trIsolate = null;
                }
            }
        }

        /// <summary>
        /// Unhides each listed element that is still hidden in the document's active view, not in a
        /// view passed in, and then empties the list. Nothing happens for an empty list. A
        /// subtransaction needs an open transaction, so this method opens trIsolate itself when no
        /// caller has; flag records that it owns that transaction and must close it.
        /// </summary>
        public override void UnhideHiddenElements(System.Collections.Generic.List<Autodesk.Revit.DB.Element> elements)
        {
            Autodesk.Revit.DB.SubTransaction subTransaction = null;
            bool flag = false;
            try
            {
                if (elements.Count > 0)
                {
                    if (this.trIsolate == null)
                    {
                        this.trIsolate = new Autodesk.Revit.DB.Transaction(this._document);
                        this.trIsolate.Start(Ac.Mui.Localization.GetString("commandInterferenceCheck"));
                        flag = true;
                    }
                    subTransaction = new Autodesk.Revit.DB.SubTransaction(this._document);
                    if (subTransaction.Start() == Autodesk.Revit.DB.TransactionStatus.Started)
                    {
                        foreach (Autodesk.Revit.DB.Element current in elements)
                        {
                            if (current != null && current.IsHidden(this._document.ActiveView))
                            {
                                ViewUtils.UnHideElement(this._document.ActiveView, current);
                            }
                        }
                        // The list is cleared only after the loop finishes, so an exception
                        // partway through leaves it full.
                        elements.Clear();
                        subTransaction.Commit();
                        this._document.Regenerate();
                        this._uidoc.RefreshActiveView();
                        // Only a transaction started by this call is committed here. An outer one
                        // from IsolateElements or _form_FormClosed stays open for its caller to
                        // commit.
                        if (flag && this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                        {
                            this.trIsolate.Commit();
                            this.trIsolate = null;
                        }
                    }
                }
            }
            catch
            {
                // On failure the subtransaction's changes are undone. A transaction this call owns
                // is then committed rather than rolled back, which closes it and clears trIsolate.
                if (subTransaction != null && subTransaction.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    subTransaction.RollBack();
                }
                if (flag && this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    this.trIsolate.Commit();
                    this.trIsolate = null;
                }
            }
        }

        /// <summary>
        /// Zooms the active document to the rows selected in the grid. Calling
        /// base.RetrieveSelectedRows skips the redraw added by this class's override. Null entries
        /// are skipped, and while _linkedFile is set nothing is added, so ShowElements receives an
        /// empty set. Exceptions are swallowed.
        /// </summary>
        public override void ShowElement()
        {
            try
            {
                base.RetrieveSelectedRows();
                Autodesk.Revit.DB.ElementSet elementSet = new Autodesk.Revit.DB.ElementSet();
                using (System.Collections.Generic.List<Autodesk.Revit.DB.Element>.Enumerator enumerator = this._selectedElements.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Autodesk.Revit.DB.Element current = enumerator.Current;
                        if (current != null && !this._linkedFile)
                        {
                            elementSet.Insert(current);
                        }
                    }
                }
                this._uiApp.ActiveUIDocument.ShowElements(elementSet);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the state of the dynamic section box checkbox inside trIsolate: when checked it
        /// builds a new creator from the current UI document, and when unchecked it resets the
        /// existing box. If the checkbox is null, only the empty transaction is started and
        /// committed.
        /// </summary>
        public override void CreateDynamicSectionBox()
        {
            this.trIsolate = null;
            try
            {
                this.trIsolate = new Autodesk.Revit.DB.Transaction(this._document);
                this.trIsolate.Start(Ac.Mui.Localization.GetString("commandInterferenceCheck"));
                if (this._checkBoxDynamicSectionBox != null)
                {
                    if (this._checkBoxDynamicSectionBox.Checked)
                    {
                        this._dynamicSectionBox = new BidBrowserDynamicSectionBoxCreator(this._uidoc);
                        // The checkbox is unticked again when the creator reports that it cannot
                        // build a box.
                        if (this._dynamicSectionBox.cantCreate)
                        {
                            this._checkBoxDynamicSectionBox.Checked = false;
                        }
                        try
                        {
                            // The checkbox is also unticked when the browser tree exists but has
                            // no nodes. Any error in this check is ignored.
                            if (this._bidBrowser != null && 
                                this._bidBrowser.TreeView != null && 
                                this._bidBrowser.TreeView.Nodes != null &&  
                                this._bidBrowser.TreeView.Nodes.Count == 0)
                            {
                                this._checkBoxDynamicSectionBox.Checked = false;
                            }
                        }
                        catch
                        {
                        }
                        // The flag is set true after these checks even if they unticked the box.
                        // _bidBrowser_TreeAfterSelect reads this flag to choose between fitting
                        // and resetting.
                        this._dynamicSectionBoxStatus = true;
                    }
                    else
                    {
                        // Unticking resets the section box.
                        this._dynamicSectionBox?.ResetSectionBox();
                        this._uidoc.RefreshActiveView();
                        this._dynamicSectionBoxStatus = false;
                    }
                }
                if (this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    this.trIsolate.Commit();
                    this.trIsolate = null;
                }
            }
            catch
            {
                if (this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    this.trIsolate.RollBack();
                    this.trIsolate = null;
                }
            }
        }

        /// <summary>
        /// On each tree selection, while the status flag is on, this passes the grid, the object
        /// column name and the document to BoxLevelsWithSelectedElements; otherwise it resets any
        /// existing box. Within this class the flag becomes true only right after a creator is
        /// built. Errors roll the transaction back.
        /// </summary>
        public override void _bidBrowser_TreeAfterSelect(object sender, System.EventArgs e)
        {
            this.trIsolate = null;
            try
            {
                this.trIsolate = new Autodesk.Revit.DB.Transaction(this._document);
                this.trIsolate.Start(Ac.Mui.Localization.GetString("commandInterferenceCheck"));
                if (this._dynamicSectionBoxStatus)
                {
                    this._dynamicSectionBox.BoxLevelsWithSelectedElements(base._bidBrowser.dataGridView, this._objectColumnName, this._document);
                }
                else if (this._dynamicSectionBox != null)
                {
                    this._dynamicSectionBox.ResetSectionBox();
                    this._uidoc.RefreshActiveView();
                }
                if (this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    this.trIsolate.Commit();
                    this.trIsolate = null;
                }
            }
            catch
            {
                if (this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    this.trIsolate.RollBack();
                    this.trIsolate = null;
                }
            }
        }

        /// <summary>
        /// Restores the view when the browser form closes. It opens trIsolate when none is open, so
        /// UnhideHiddenElements below runs inside it instead of committing on its own, and the
        /// section box reset lands in the same transaction.
        /// </summary>
        public override void _form_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (this.trIsolate == null)
            {
                try
                {
                    this.trIsolate = new Autodesk.Revit.DB.Transaction(this._document);
                    this.trIsolate.Start(Ac.Mui.Localization.GetString("commandInterferenceCheck"));
                }
                catch
                {
                }
            }
            try
            {
                // The section box setting is saved only when the dialog ended with OK or the form
                // is modeless. A failed cast or save is ignored and the cleanup below still runs.
                if ((sender as System.Windows.Forms.Form).DialogResult == System.Windows.Forms.DialogResult.OK || base._modellesForm)
                {
                    try
                    {
                        base.SetDynamicSectionBoxSessionValue();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            try
            {
                // Unhides everything the last isolation hid, resets the box, then commits the one
                // transaction.
                this.UnhideHiddenElements(this._hiddenElements);
                if (this._dynamicSectionBox != null)
                {
                    this._dynamicSectionBox.ResetSectionBox();
                    this._uidoc.RefreshActiveView();
                }
                if (this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    this.trIsolate.Commit();
                    this.trIsolate = null;
                }
            }
            catch
            {
                if (this.trIsolate != null && this.trIsolate.GetStatus() == Autodesk.Revit.DB.TransactionStatus.Started)
                {
                    this.trIsolate.RollBack();
                    this.trIsolate = null;
                }
            }
        }
        
        /// <summary>
        /// Adds a redraw of the active view after the base reads the selected rows. A failed redraw
        /// is ignored.
        /// </summary>
        public override void RetrieveSelectedRows()
        {
            base.RetrieveSelectedRows();
            try
            {
                this._uidoc.RefreshActiveView();
            }
            catch
            {
            }
        }
    }
}
