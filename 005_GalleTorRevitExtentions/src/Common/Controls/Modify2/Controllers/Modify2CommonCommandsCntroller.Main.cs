/*
 * Adds the element browser's Calculate Elevations and Classification submenus to its grid context
 * menu, and runs their commands on the elements the grid points at. InitController must run first,
 * because it captures the browser, the application and the active document that every command
 * uses. Each command wraps its model changes in StartTransactionForModeless and
 * CommitModelessTransaction, which share the single _modelessTransaction field. A successful
 * commit leaves that field null, so the rollback in each finally block then does nothing, while an
 * early return or an exception rolls the work back. After a commit the written parameter is added
 * to the browser's columns and the grid is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using GalleTor.Revit.Extentions.TaskExecuteExtensions;
using GalleTor.Revit.Extentions.UniformatClasificationReader;
using GalleTor.Revit.Extentions.UniformatClasificationReader.Forms;
using GalleTor.Revit.Extentions.Utilities;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// The element browser's commands of the grid context menu: elevations and the CCS, OmniClass and
    /// Uniformat classifications of the selected elements. In a modeless form each command runs in its own
    /// transaction.
    /// </summary>
    public partial class Modify2CommonCommandsCntroller
    {
        protected ElementBrowserModify2 _elementBrowser;
        protected UIApplication _uiApp;
        protected Document _document;
        protected ToolStripMenuItem menuItemCalculateElevations;
        /// <summary>
        /// Set only while a command runs in a modeless form; while it is null,
        /// CommitModelessTransaction does nothing.
        /// </summary>
        private Transaction _modelessTransaction;

        public Modify2CommonCommandsCntroller()
            : base(null, null)
        {
        }

        public ContextMenuStrip GridContextMenu
        {
            get { return _elementBrowser.bidBrowser.GridContextMenu; }
        }

        public virtual void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            // Every command reads these fields, so they are set before the default columns are
            // written and before any menu item can be clicked.
            _elementBrowser = elementBrowser;
            _uiApp = elementBrowser.uiApp;
            _document = _uiApp.ActiveUIDocument.Document;
            DefaultColumnsInitialization();

            menuItemCalculateElevations = NewMenuItem("menuItemCalculateElevations", "Calculate Elevations", null);
            // Each of the six codes gets its own subitem; the lambda captures elevationCode, so
            // each click recalculates with the code of its own item, run through
            // TaskExecutor.ExecuteTaskModalOrModless.
            foreach (string code in new[] { "T", "B", "LT", "LB", "PT", "PB" })
            {
                string elevationCode = code;
                menuItemCalculateElevations.DropDownItems.Add(NewMenuItem("menuItemCalculateElevations" + code, code,
                    (sender, e) => TaskExecutor.ExecuteTaskModalOrModless(() => RecalculateElevations(elevationCode), "")));
            }

            ToolStripMenuItem menuItemClassification = NewMenuItem("menuItemClassification", "Classification", null);
            menuItemClassification.DropDownItems.AddRange(new ToolStripItem[]
            {
                NewMenuItem("menuItemCCSSpaceFunctionClassification", "CCS Space Function Classification", menuItemCCSSpaceFunctionClassification_Click),
                NewMenuItem("menuItemCunecoCCSSpaceFunctionClassification", "CCS Space Function Classification (Cuneco)", menuItemCunecoCCSSpaceFunctionClassification_Click),
                NewMenuItem("menuItemCunecoUpdateCCSClassifications", "Update CCS Classifications (Cuneco)", menuItemCunecoUpdateCCSClassifications_Click),
                NewMenuItem("menuItemOmniClassClassification", "OmniClass Classification", menuItemOmniClassClassification_Click),
                NewMenuItem("menuItemOmniClassClassificationFlat", "OmniClass Classification (Flat)", menuItemOmniClassClassificationFlat_Click),
                NewMenuItem("menuItemUniformatClassification", "Uniformat Classification", menuItemUniformatClassification_Click),
                NewMenuItem("menuItemUniformatClassificationFlat", "Uniformat Classification (Flat)", menuItemUniformatClassificationFlat_Click)
            });

            // The common commands are appended after whatever the menu already holds, behind this
            // separator; RemoveDoubleSeparators can hide it when it would stand next to another
            // separator.
            GridContextMenu.Items.Add(new ToolStripSeparator { Name = "menuItemSeparatorCommonCommands" });
            GridContextMenu.Items.Add(menuItemCalculateElevations);
            GridContextMenu.Items.Add(menuItemClassification);
        }

        private static ToolStripMenuItem NewMenuItem(string name, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = name;
            // The caption is looked up by the item's name, with the given English text passed
            // along; a null click handler gives a parent item that only opens its dropdown.
            item.Text = Localization.GetString(name, text);
            if (click != null)
                item.Click += click;
            return item;
        }

        /// <summary>Without a saved column list the form's default parameters become the columns.</summary>
        public virtual void DefaultColumnsInitialization()
        {
            // Defaults are written only when no column list is stored and at least one default
            // exists, so an existing saved list is left as it is.
            if (GetSelectedParameters() == null && FormDefaultParameters != null && FormDefaultParameters.Count > 0)
                ApplicationData.SerializeXml(FormDefaultParameters, selectedParametersFileName);
        }

        public void AddMenuItemAfterItem(ToolStripItem newItem, ToolStripItem afterItem)
        {
            // IndexOf gives -1 when afterItem is not in the menu, and the new item is then
            // appended at the end.
            int index = GridContextMenu.Items.IndexOf(afterItem);
            GridContextMenu.Items.Insert(index < 0 ? GridContextMenu.Items.Count : index + 1, newItem);
        }

        /// <summary>Hides a separator that follows another visible separator, or leads or ends the menu.</summary>
        public void RemoveDoubleSeparators()
        {
            // previous holds the last visible item that was kept; items that are not Available are
            // skipped, so they don't count as neighbours. Example: [Sep, A, Sep, Sep, B, Sep]
            // hides the first Sep (nothing comes before it), the fourth (it follows a kept Sep)
            // and, after the loop, the last (it ends the menu).
            ToolStripItem previous = null;
            foreach (ToolStripItem item in GridContextMenu.Items)
            {
                if (!item.Available)
                    continue;
                if (item is ToolStripSeparator && (previous == null || previous is ToolStripSeparator))
                {
                    item.Visible = false;
                    continue;
                }
                previous = item;
            }
            if (previous is ToolStripSeparator)
                previous.Visible = false;
        }

        private bool IsModeless
        {
            get
            {
                // A browser that is not yet placed on a form counts as modal, so no transaction is
                // started for it.
                Form form = _elementBrowser.FindForm();
                return form != null && !form.Modal;
            }
        }

        /// <summary>Starts the command's transaction when the browser's form is modeless; a modal form's caller owns it.</summary>
        public void StartTransactionForModeless(string transactionName)
        {
            // In a modal form the field stays null, which makes the matching
            // CommitModelessTransaction calls do nothing.
            if (!IsModeless)
                return;
            _modelessTransaction = new Transaction(_document);
            _modelessTransaction.Start(transactionName);
        }

        public void CommitModelessTransaction(bool rollback)
        {
            if (_modelessTransaction == null)
                return;
            // Only a transaction still in the Started state is finished; the field is cleared in
            // every case, so the finally block's CommitModelessTransaction(true) after a
            // successful commit does nothing.
            if (_modelessTransaction.GetStatus() == TransactionStatus.Started)
            {
                if (rollback)
                    _modelessTransaction.RollBack();
                else
                    _modelessTransaction.Commit();
            }
            _modelessTransaction = null;
        }

        /// <summary>The elements selected in the model that are of the browser's categories.</summary>
        public List<Element> GetSelectedElementsOfBrowserCategories()
        {
            // Ids that no longer resolve, elements without a category and elements outside the
            // browser's categories are dropped; with no categories set, the list is empty.
            return _uiApp.ActiveUIDocument.Selection.GetElementIds()
                .Select(id => _document.GetElement(id))
                .Where(e => e != null && e.Category != null && _elementBrowser.Categories != null && _elementBrowser.Categories.Contains(e.Category.Id))
                .ToList();
        }

        /// <summary>Leaves in the grid the rows of the elements (by default those selected in the model).</summary>
        public void FilterSelectedElements(List<Element> elements)
        {
            // null means the current model selection; an empty list leaves no row in the grid.
            if (elements == null)
                elements = GetSelectedElementsOfBrowserCategories();
            HashSet<ElementId> ids = new HashSet<ElementId>(elements.Select(e => e.Id));
            // A row passes only when its element is one of the ids and belongs to this document,
            // so an element of another document with the same id doesn't pass.
            _elementBrowser.bidBrowser.FilterRows(row =>
            {
                ElementInfoCS info = ((System.Data.DataRow)row)[ElementsToDataTable.ColumnElement] as ElementInfoCS;
                return info != null && info.Element != null && info.Element.Document == _document && ids.Contains(info.Element.Id);
            });
        }

        /// <summary>
        /// Writes the elevation of the code (T/B top/bottom, LT/LB level, PT/PB project) of the grid's
        /// elements to a length parameter; one selected row or none stands for the whole category.
        /// </summary>
        private void RecalculateElevations(string code)
        {
            string parameter = null;
            List<Element> collection = null;
            DataGridView dataGridView = _elementBrowser.bidBrowser.dataGridView;
            bool isInstance;
            Category category = null;
            // Reads the target parameter, the rows' elements and their category from the grid,
            // asking for a length parameter; when isInstance comes back set, the parameter is
            // picked from the category below instead. A false return means there is nothing to
            // work on.
            if (!CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out isInstance, ref category, ref parameter, ref collection, ref dataGridView, _document, ParameterType.Length, true, false))
                return;
            try
            {
                // The transaction starts before the parameter prompt, so a cancelled prompt or an
                // empty name returns through finally, which rolls back only the empty transaction.
                StartTransactionForModeless(Localization.GetString("menuItemCalculateElevations"));
                if (isInstance)
                    parameter = InstaceTextParametersGetter.GetParameter(_document, category, ParameterType: ParameterType.Length);
                if (string.IsNullOrWhiteSpace(parameter))
                    return;
                // One selected row or none stands for the whole category: a single selected wall
                // still recalculates every wall the browser holds.
                if (collection.Count <= 1)
                    collection = _elementBrowser.GetAllElementsAsElementsForCategory(category.Id.IntegerValue);
                if (collection.Count == 0)
                    return;
                CalculateElevations.CalculateElevationss(code, collection, parameter, _uiApp, true);
                // Committed before the grid work below, so the refresh reads the written values;
                // the finally block then finds the field null.
                CommitModelessTransaction(false);
                _elementBrowser.AddToAllParametersIfNeeded(parameter, collection);
                _elementBrowser.AddToSelectedParameters(parameter);
                _elementBrowser.RefreshDataLIGHT(parameter);
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and finally rolls back whatever the command had
                // changed.
                DebugUtils.WriteLine("Calculate elevations error", ex);
            }
            finally
            {
                CommitModelessTransaction(true);
            }
        }

        /// <summary>
        /// Shows the classification picker. Without createSharedParameters the picked code goes into the text
        /// parameter of the selected column (or one asked for); with it each value of the picked row goes into
        /// a text shared parameter of its name (from C_S_P.txt), bound to the categories involved.
        /// </summary>
        public virtual void InvokeClassificationForm(string fileName, string formName, bool flat = true, string levelTitle = "", bool createSharedParameters = false)
        {
            // Uses the rows selected in the grid, not the model selection; the picker is given a
            // category name only when exactly one distinct name is found, otherwise All.
            List<Element> elements = _elementBrowser.GetSelectedElements();
            List<string> categoryNames = elements.Where(e => e.Category != null && !string.IsNullOrEmpty(e.Category.Name))
                .Select(e => e.Category.Name).Distinct().ToList();

            UniformatClassificationForm form = new UniformatClassificationForm(_uiApp, _elementBrowser.BidLibraryLocation, fileName);
            form.LevelTitleString = levelTitle;
            form.Text = formName;
            form.isFlat = flat;
            // In the hierarchical view the code column is named from the first word of levelTitle,
            // so "Level 3" gives "Level", a space, then GlobalParameters.Column_Code.
            if (!flat)
                form.Column_Code = levelTitle.Split(' ')[0] + " " + GlobalParameters.Column_Code;
            form.SelectedElementCategoryName = categoryNames.Count == 1 ? categoryNames[0] : GlobalParameters.All_CategoryName;
            // Nothing happens on cancel or when no code was picked.
            if (form.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(form.codeValue))
                return;

            if (!createSharedParameters)
            {
                string parameterName = null;
                List<Element> selectedElements = null;
                DataGridView dataGridView = _elementBrowser.bidBrowser.dataGridView;
                bool selectParameter;
                Category category = null;
                // Reads the grid the same way as for elevations, but for a string-stored
                // parameter; when selectParameter comes back set, a text parameter of the category
                // is asked for instead.
                if (!CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out selectParameter, ref category, ref parameterName, ref selectedElements, ref dataGridView, _document, StorageType.String))
                    return;
                try
                {
                    StartTransactionForModeless(formName);
                    if (selectParameter)
                        parameterName = InstaceTextParametersGetter.GetParameter(_document, category, "", ParameterType.Text, "", 0, 0, false, false);
                    if (string.IsNullOrWhiteSpace(parameterName))
                        return;
                    // As with elevations, one selected row or none stands for every element of the
                    // category.
                    if (selectedElements.Count <= 1)
                        selectedElements = _elementBrowser.GetAllElementsAsElementsForCategory(category.Id.IntegerValue);
                    foreach (Element element in selectedElements)
                    {
                        Parameter parameter = ParameterUtils.GetParameter(element, parameterName);
                        // Elements that lack the parameter, or have it read-only or not stored as
                        // text, are skipped silently, so fewer elements may be written than are
                        // listed.
                        if (parameter != null && parameter.StorageType == StorageType.String && !parameter.IsReadOnly)
                            parameter.Set(form.codeValue);
                    }
                    CommitModelessTransaction(false);
                    _elementBrowser.AddToAllParametersIfNeeded(parameterName, selectedElements);
                    _elementBrowser.AddToSelectedParameters(parameterName);
                    _elementBrowser.RefreshDataLIGHT(parameterName);
                }
                catch (Exception ex)
                {
                    DebugUtils.WriteLine("Classification error", ex);
                }
                finally
                {
                    CommitModelessTransaction(true);
                }
                return;
            }

            // This branch works only on the grid's selected rows, never the whole category, so an
            // empty selection is reported as an error.
            if (elements.Count == 0)
            {
                MessageBox.Show(Localization.GetString("messageNoSelectedElementsInTable"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            CategorySet categories = new CategorySet();
            // The categories to bind are those of the selected elements plus those the picker's
            // opened file lists; only categories that accept bound parameters are kept, each once.
            foreach (Category category in elements.Select(e => e.Category).Concat(form.OpenedFileCategories.Values))
                if (category != null && category.AllowsBoundParameters && !categories.Contains(category))
                    categories.Insert(category);
            if (categories.Size == 0 || form.SelectedRowCodes == null || form.SelectedRowCodes.Count == 0)
                return;

            // Started before try, so a cancelled confirmation or an exception also rolls back the
            // shared parameters created here.
            StartTransactionForModeless(ConfigAppDomain.GetComponentDisplayName());
            try
            {
                Dictionary<string, SharedParameters.Definition> definitions = new Dictionary<string, SharedParameters.Definition>();
                // One text definition in the text group for each column name of the picked row,
                // bound to all the collected categories.
                foreach (KeyValuePair<string, string> code in form.SelectedRowCodes)
                    definitions[code.Key] = new SharedParameters.Definition(code.Key, ParameterType.Text, categories, BuiltInParameterGroup.PG_TEXT, true, false);
                SharedParameters.CreateSharedParametersNew(_document, "C_S_P.txt", ConfigAppDomain.GetComponentDisplayName(), definitions, false, true, false, false, false, false);
                string created = SharedParameters.CreatedParameters;
                // CreatedParameters lists the newly created names; when it is not empty the user
                // must confirm, and Cancel returns so that finally rolls the whole transaction
                // back.
                if (!string.IsNullOrEmpty(created) &&
                    MessageBox.Show(string.Format(Localization.GetString("messageSharedParametersCreatedNew"), created), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
                    return;
                foreach (Element element in elements)
                    foreach (KeyValuePair<string, string> code in form.SelectedRowCodes)
                    {
                        Parameter parameter = ParameterUtils.GetParameter(element, code.Key);
                        if (parameter != null && parameter.StorageType == StorageType.String && !parameter.IsReadOnly)
                            parameter.Set(code.Value ?? "");
                    }
                CommitModelessTransaction(false);
                foreach (KeyValuePair<string, string> code in form.SelectedRowCodes)
                {
                    _elementBrowser.AddToAllParametersIfNeeded(code.Key, elements);
                    _elementBrowser.AddToSelectedParameters(code.Key);
                }
                // The refresh names every written column rather than a single parameter.
                _elementBrowser.RefreshDataLIGHT("", form.SelectedRowCodes.Select(c => c.Key).ToList(), false, true, false);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine("Classification - shared parameters creation error", ex);
            }
            finally
            {
                CommitModelessTransaction(true);
            }
        }
    }
}
