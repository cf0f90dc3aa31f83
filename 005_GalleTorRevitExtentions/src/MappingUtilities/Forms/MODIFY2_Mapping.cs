/*
 * Shows a modal grid of Revit elements in which extra drop-down columns let the user map each
 * element to one item from a per-column list, and saves those choices with the project. ShowDialog
 * prepares the controller and preselected categories, then ShowDialog2 fills the browser and wires
 * grid events. It then loads any saved mapping and writes it back into the rows, and only after
 * that opens the dialog. When the binding completes, each mapping column is rebuilt as combo
 * cells. OK gathers every row's chosen items into a MappingInfo and serializes it. The window
 * position, size and splitter distance are kept in static fields, so they carry over from one
 * instance to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ac.Gui.Forms;
using Ac.Mui;

using GalleTor.Global;

using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Common.Interfaces;
using GalleTor.Revit.Extentions.MappingUtilities.Persistance;

using GalleTor.ElementExtentions;

using GalleTor.Utilities;

using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.MappingUtilities.Forms
{
    public partial class MODIFY2_Mapping : System.Windows.Forms.Form, Utilities.F1Help
    {

        /// <summary>
        /// Set by ShowDialog2; InitializeMappingPersistance later reads the active document through
        /// it, so the persistence can only be set up after that assignment.
        /// </summary>
        Autodesk.Revit.UI.UIApplication uiApp = null;

        /// <summary>
        /// Copied into the element browser in ShowDialog2, so it must be set before the dialog is
        /// shown.
        /// </summary>
        public string BidLibraryLocation;
        /// <summary>
        /// Only buttonAdjustView_Click sets this, and only when the form is modal; it lets the
        /// caller tell an adjust-view close from a plain cancel.
        /// </summary>
        public FormExitCodes ExitCode;

        /// <summary>
        /// When null, a new ElementInfoControlerModify2 is built each time one is needed; otherwise
        /// this one instance is reused and re-initialised with "grouping_" plus the parameters file
        /// name.
        /// </summary>
        public ElementInfoControlerModify2 FormController = null;
        /// <summary>
        /// Optional; when present it is initialised against the browser in ShowDialog2 and restores
        /// its sort filter on Load.
        /// </summary>
        public Common.Controls.Modify2.Controllers.MultiConfigurationController2 FormMultiConfigurationController = null;
        /// <summary>
        /// Filled by reference by elementBrowser.Init and appended to the window title unless it is
        /// blank or "Default".
        /// </summary>
        string selectedCategoriesName = null;
        /// <summary>
        /// Raw category ids; ShowDialog turns them into ElementIds to preselect categories, and
        /// CheckCategories treats null as "any category allowed".
        /// </summary>
        public HashSet<int> CategoryIds = null;
        /// <summary>
        /// Read only by the Adjust View button in modal mode: when true the form is minimised
        /// instead of closed.
        /// </summary>
        public bool MinimizeFormOnAdjustView = false;
        /// <summary>
        /// When true, every activation of the form re-selects the browsed elements in the project.
        /// </summary>
        public bool RefreshActiveViewAfterFormIsActivated = false;
        /// <summary>
        /// Handed to the controller in GetAgregattedGroups, but only when it holds at least one
        /// entry.
        /// </summary>
        List<ParameterInfo> FormDefaultParameters = null;
        
        /// <summary>
        /// Checked in the Shown handler, so the browser's saved state is restored only after the
        /// form is visible.
        /// </summary>
        public bool RestoreState = false;

        //--mapping variables
        public List<MappingColumnData> mappingColumnData { get; set; }
        /// <summary>
        /// The four Mapping_ values name the storage used by MappingProjectInfoPersistance; they
        /// must be set before ShowDialog2, which passes them when it loads or creates that storage.
        /// </summary>
        public string Mapping_SchemaName;
        public string Mapping_FieldName;
        public string Mapping_Documentation;
        public Guid Mapping_Persistance_GUID;


        public string CodeID = null;

        /// <summary>
        /// Created or loaded in InitializeMappingPersistance; buttonOK_Click writes the new mapping
        /// through it.
        /// </summary>
        private MappingProjectInfoPersistance _mappingPersistance;

        /// <summary>
        /// Mapping previously saved in the project; AssignDefaultValues copies it back into the
        /// grid rows.
        /// </summary>
        private MappingInfo _mappingInfo;

        /// <summary>
        /// These static fields are shared by every instance of the form. SaveFormLocation writes
        /// them on close and SetPosition reads them on load, so a reopened form comes back at its
        /// last place and size.
        /// </summary>
        public static int height = 0;
        public static int width = 0;
        static int splitterDistance = 0;
        static int locationX = 0;
        static int locationY = 0;



        /// <summary>
        /// Localised texts are applied after InitializeComponent has created the controls they
        /// target.
        /// </summary>
        public MODIFY2_Mapping()
        {
            InitializeComponent();

            if (!this.DesignMode)
            {
                Localization.SetControlsText(this);
                Localization.SetControlText(this.elementBrowser.bidBrowser);

                // The three button captions are set explicitly, after the general control
                // localisation has run.
                this.buttonAdjustView.Text = Localization.GetString("buttonAdjustView");
                this.buttonCancel.Text = Localization.GetString("buttonCancel");
                this.buttonOK.Text = Localization.GetString("buttonOK");
                
            }
        }



        /// <summary>
        /// Run the Modify form.
        /// </summary>
        /// <param name="externaluiApp">UIApplication object.</param>
        /// <param name="AllDocuments">A list with all Documents to be taken into account. (If all Elements are grouped toghether but the elements can have multiple Documents</param>
        /// <param name="AllElements">A list with all Elements to be taken into account.</param>
        /// <param name="InitialElements">A list with all ElementInfoCS to be taken into account. This ones will be selected into the grid after we loades all AllElements</param>
        /// <param name="categorySelectedParameterXmlFile">Modified parameters </param>
        /// <returns></returns>
        internal DialogResult ShowDialog(Autodesk.Revit.UI.UIApplication externaluiApp, List<Document> AllDocuments, List<ElementInfoCS> AllElements, HashSet<ElementInfoCS> InitialElements, string categorySelectedParameterXmlFile)
        {
            // Only the effect on FormController matters here, since the returned groups are not
            // kept; when FormController is set, this call re-initialises it.
            GetAgregattedGroups(categorySelectedParameterXmlFile);

            ElementInfoControlerModify2 localController = null;
            if (this.FormController == null)
            {
                localController = new ElementInfoControlerModify2(("grouping_" + categorySelectedParameterXmlFile), categorySelectedParameterXmlFile);
            }
            else
            {
                localController = this.FormController;
                localController.Init(("grouping_" + categorySelectedParameterXmlFile), categorySelectedParameterXmlFile);
            }
            BIDGUI.BidDataFormInfoPersistance.ElementFilter elementFilter;
            ElementFilterSelected elementFilterSelected;

            localController.GetFilter(out elementFilter, out elementFilterSelected);


            // Category ids are preselected only when at least one is given.
            if (this.CategoryIds != null && this.CategoryIds.Count > 0)
            {
                HashSet<ElementId> IdsToAdd = new HashSet<ElementId>();
                foreach (int id in this.CategoryIds)
                {
                    // Each id is converted on its own, so an id that throws is dropped and the
                    // others still go through.
                    try
                    {
                        IdsToAdd.Add(new ElementId(id));
                    }
                    catch { }
                }
                // Categories are preselected before ShowDialog2 runs the browser's full Init.
                this.elementBrowser.SetSelectedCategories(AllDocuments, IdsToAdd);
            }
            // ShowDialog2 does the actual loading and shows the form.
            return this.ShowDialog2(externaluiApp, AllDocuments, AllElements, InitialElements, categorySelectedParameterXmlFile);
        }

        /// <summary>
        /// Run the Modify form.
        /// </summary>
        /// <param name="uiApp">UIApplication object.</param>
        /// <param name="allDocuments">A list with all Documents to be taken into account. (If all Elements are grouped toghether but the elements can have multiple Documents</param>
        /// <param name="elements">A list with all Elements to be taken into account.</param>
        /// <param name="selectedElements">A list with all ElementInfoCS to be taken into account. This ones will be selected into the grid after we loades all AllElements</param>
        /// <param name="categorySelectedParametersXmlFile">Modified parameters </param>
        /// <returns></returns>
        public DialogResult ShowDialog2(Autodesk.Revit.UI.UIApplication uiApp, List<Document> allDocuments, List<ElementInfoCS> elements, HashSet<ElementInfoCS> selectedElements, string categorySelectedParametersXmlFile)
        {

            // A marquee progress window covers the loading; both outcomes of elementBrowser.Init
            // below hide it again.
            Progress.Show(Localization.GetString("globalCaptionProceedingData"), true);
            Progress.ProgressMargue();

            this.uiApp = uiApp;

            // This first Init takes only the parameters file; the full Init with documents and
            // elements comes later, once the controller and extra columns are in place.
            this.elementBrowser.Init(categorySelectedParametersXmlFile);

            this.elementBrowser.BidLibraryLocation = this.BidLibraryLocation;

            // The browser needs a controller before its full Init. FormController, when given, is
            // reused and re-initialised for this parameters file.
            if (this.FormController == null)
            {
                this.elementBrowser.controler = new ElementInfoControlerModify2("grouping_" + categorySelectedParametersXmlFile, categorySelectedParametersXmlFile);
            }
            else
            {
                this.elementBrowser.controler = this.FormController;

                ElementInfoControlerModify2 controler = this.elementBrowser.controler as ElementInfoControlerModify2;

                if (controler != null)
                {
                    controler.Init(("grouping_" + categorySelectedParametersXmlFile), categorySelectedParametersXmlFile);
                }
            }

            //set mapping specific columns
            if (mappingColumnData != null && mappingColumnData.Count > 0)
            {
                // Each MappingColumnData adds one extra column. This has to happen before the full
                // Init builds the data table, so the columns exist when AssignDefaultValues and
                // buttonOK_Click look them up by name.
                this.elementBrowser.AdditionalSpecialColumns = (from mCD in mappingColumnData select mCD.AdditionalColumn).ToList();
            }


            // A false result means nothing could be loaded; the form is then never shown and the
            // caller gets Cancel.
            if (this.elementBrowser.Init(uiApp, allDocuments, elements, selectedElements, CategoryIds, true, ref selectedCategoriesName))
            {
                if (!string.IsNullOrWhiteSpace(selectedCategoriesName) && (selectedCategoriesName != "Default"))
                {
                    // For example, with selectedCategoriesName "Walls" the title becomes
                    // "MODIFY2_TEST - Walls".
                    this.Text += " - " +selectedCategoriesName;
                }
                if (Progress.IsShown)
                {
                    Progress.Hide();
                }
            }
            else
            {
                if (Progress.IsShown)
                {
                    Progress.Hide();
                }
                return System.Windows.Forms.DialogResult.Cancel;
            }

            // The controller is initialised against the browser only if it implements
            // IModifyElementsController2; otherwise this step is skipped.
            IModifyElementsController2 m2 = this.elementBrowser.controler as IModifyElementsController2;


            if (m2 != null)
            {
                m2.InitController(ref this.elementBrowser);
            }

            // The multi-configuration controller is optional. Its formulas for the current
            // parameters file are opened only when it holds a formulas controller.
            if (FormMultiConfigurationController != null) 
            {
                FormMultiConfigurationController.InitController(ref this.elementBrowser, true);
                if (FormMultiConfigurationController._formulasController != null)
                {
                    FormMultiConfigurationController.OpenFormulasByCurrentSelectedParametersFile();
                }
            }

            // The handlers are attached after Init has filled the grid, so the first binding is
            // already done when they are added.
            this.elementBrowser.CellFormatting += new DataGridViewCellFormattingEventHandler(this.elementBrowser_CellFormatting);
            this.elementBrowser.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.elementBrowser_CellBeginEdit);

            this.elementBrowser.bidBrowser.dataGridView.CellClick += new DataGridViewCellEventHandler(this.dataGridView_CellClick);
            this.elementBrowser.bidBrowser.dataGridView.CurrentCellDirtyStateChanged += new EventHandler(this.dataGridView_CurrentCellDirtyStateChanged);
            // Each time the grid finishes binding, the mapping columns are rebuilt as combo cells,
            // because rebinding recreates the rows with default cells.
            this.elementBrowser.bidBrowser.dataGridView.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.dataGridView_DataBindingComplete);

            //initialize mapping
            InitializeMappingPersistance();
            // This must run after InitializeMappingPersistance, because it reads _mappingInfo; if
            // the order were swapped, no saved mapping would ever be shown.
            AssignDefaultValues();
            // The call blocks until the form closes. The result comes from the DialogResult that
            // the button handlers set before they close the form.
            return base.ShowDialog();
        }

        /// <summary>
        /// First tries to load existing mapping storage from the active document, and creates it
        /// only if none is found. The identifiers are then written onto the object whichever path
        /// ran, and the saved mapping is read out of it.
        /// </summary>
        private void InitializeMappingPersistance()
        {
            _mappingPersistance = MappingProjectInfoPersistance.InitIfExists(this.uiApp.ActiveUIDocument.Document,
            Mapping_SchemaName,
            Mapping_FieldName,
            Mapping_Documentation,
            Mapping_Persistance_GUID);

            if (_mappingPersistance == null)
            {
                _mappingPersistance = MappingProjectInfoPersistance.InitPersistance(this.uiApp.ActiveUIDocument.Document,
                Mapping_SchemaName,
                Mapping_FieldName,
                Mapping_Documentation,
                Mapping_Persistance_GUID);
            }
            _mappingPersistance.Mapping_SchemaName = Mapping_SchemaName;
            _mappingPersistance.Mapping_FieldName = Mapping_FieldName;
            _mappingPersistance.Mapping_Documentation = Mapping_Documentation;
            _mappingPersistance.Mapping_Persistance_GUID = Mapping_Persistance_GUID;
            _mappingInfo = _mappingPersistance.GetMappingInfo();
        }

        /// <summary>
        /// Reloads saved mappings into the grid. Each saved entry is written into the data-row
        /// column named by its MappingColumnName. Entries whose column is blank or not in the table
        /// are skipped, and so are rows without an ElementInfoCS in "ZALTEZAElementHid".
        /// </summary>
        private void AssignDefaultValues()
        {
            if (this.elementBrowser._dataTable != null && this.elementBrowser._dataTable.Rows != null && this.elementBrowser._dataTable.Rows.Count > 0 && mappingColumnData != null && mappingColumnData.Count > 0)
            {
                foreach (DataRow row in this.elementBrowser._dataTable.Rows)
                {
                    // The hidden "ZALTEZAElementHid" column holds the row's ElementInfoCS, and
                    // saved entries are looked up by that element.
                    ElementInfoCS element = row["ZALTEZAElementHid"] as ElementInfoCS;
                    if (element != null)
                    {
                        if ( _mappingInfo != null && !CollectionUtils.IsNullOrEmptyIList(_mappingInfo.MappingElementsInfo) )
                        {
                            List<MappingElementInfo> mappingInfoForElement = _mappingInfo.GetInfoForElement(element);
                            if (mappingInfoForElement != null && mappingInfoForElement.Count > 0)
                            {
                                foreach (MappingElementInfo m in mappingInfoForElement)
                                {
                                    if (!string.IsNullOrWhiteSpace(m.MappingColumnName) && this.elementBrowser._dataTable.Columns.Contains(m.MappingColumnName))
                                    {
                                        // The MappingElementInfo object itself becomes the cell
                                        // value; buttonOK_Click later reads the cell back with the
                                        // same type.
                                        row[m.MappingColumnName] = m;
                                    }
                                }
                            }
                        }
                    }
                    else { continue; }
                }
            }
        }

        /// <summary>
        /// This handler, DataBindingComplete and Sorted all rebuild the combo cells in the same
        /// way.
        /// </summary>
        private void dataGridView_DataSourceChanged(object sender, EventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv != null)
            {
                AssignLinkingElemnts(dgv);
            }
        }

        private void dataGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv != null)
            {
                AssignLinkingElemnts(dgv);
            }
        }
        private void dataGridView_Sorted(object sender, EventArgs e)
        {
            DataGridView dgv = sender as DataGridView;
            if (dgv != null)
            {
                AssignLinkingElemnts(dgv);
            }

        }

        /// <summary>
        /// For every mapping column that the grid has, each row's cell is replaced by a new combo
        /// cell bound to that column's ElementsForColumn list. It shows FamilyAndType and stores
        /// MappingElementInfoObject. Columns with no items, or a grid with no rows, are left as
        /// they are. For example, 3 rows and 2 mapping columns give 6 new cells.
        /// </summary>
        private void AssignLinkingElemnts(DataGridView dgv)
        {
            if (this.mappingColumnData != null && this.mappingColumnData.Count > 0)
            {
                foreach (MappingColumnData m in this.mappingColumnData)
                {
                    if (dgv.Columns.Contains(m.AdditionalColumn.ColumnName))
                    {
                        if (dgv.Rows != null && dgv.Rows.Count > 0 && m.ElementsForColumn != null && m.ElementsForColumn.Count > 0)
                        {
                            List<string> fromats = (from x in m.ElementsForColumn select x.FamilyAndType).ToList();
                            // The drop-down width is measured once per column from the widest
                            // FamilyAndType text and used for every row, so no entry is cut off.
                            int biggestWidth = GuiControlUtils.GetBiggestWidthFromList(fromats, dgv.CreateGraphics(), dgv.Font);
                            foreach (DataGridViewRow row in dgv.Rows)
                            {
                                DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();
                                cell.DataSource = m.ElementsForColumn;
                                cell.DisplayMember = "FamilyAndType";
                                cell.ValueMember = "MappingElementInfoObject";
                                cell.DropDownWidth = biggestWidth;
                                row.Cells[m.AdditionalColumn.ColumnName] = cell;
                                // The new cell is made editable explicitly so the user can pick a
                                // value.
                                row.Cells[m.AdditionalColumn.ColumnName].ReadOnly = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the event to the shared DgvUtils combo helper.
        /// </summary>
        private void dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DgvUtils.DataGridViewComboBox_CurrentCellDirtyStateChanged(sender, e);
        }


        /// <summary>
        /// Passes the click to the shared DgvUtils combo helper.
        /// </summary>
        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DgvUtils.DataGridViewComboBox_CellClick(sender, e);
        }

        /// <summary>
        /// Combo cells can always be edited. Any other cell can be edited only if its column name
        /// is in the row's "ZALTEZAElementHIDParameters" set and the row's element is not ReadOnly.
        /// </summary>
        private void elementBrowser_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            //do not allow editing if supposed not to be edited
            if (!(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell))
            {
                // This hard cast assumes every row carries the parameter-name set and the element
                // in its hidden columns.
                HashSet<string> cells = (HashSet<string>)dgv.Rows[e.RowIndex].Cells["ZALTEZAElementHIDParameters"].Value;
                ElementInfoCS eih = (ElementInfoCS)dgv.Rows[e.RowIndex].Cells["ZALTEZAElementHid"].Value;
                // For example, if the row's set is {"Mark"} and the user edits "Comments", the
                // edit is cancelled; an element flagged ReadOnly blocks every non-combo cell in
                // its row.
                if (!cells.Contains(dgv.Columns[e.ColumnIndex].Name) || eih.ReadOnly)
                {
                    e.Cancel = true;
                }
            }

        }

        /// <summary>
        /// Applies the same rule as CellBeginEdit, but visually. A blocked cell turns light grey
        /// and becomes ReadOnly, unless its column is already ReadOnly. Any exception is swallowed,
        /// and the cell then keeps its default formatting.
        /// </summary>
        private void elementBrowser_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                DataGridView dgv = (DataGridView)sender;
                //do not allow editing if supposed not to be edited
                if (!(dgv.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell))
                {
                    HashSet<string> cells = (HashSet<string>)dgv.Rows[e.RowIndex].Cells["ZALTEZAElementHIDParameters"].Value;
                    ElementInfoCS eih = (ElementInfoCS)dgv.Rows[e.RowIndex].Cells["ZALTEZAElementHid"].Value;
                    if ((!cells.Contains(dgv.Columns[e.ColumnIndex].Name) || eih.ReadOnly) && (!dgv.Columns[e.ColumnIndex].ReadOnly))
                    {
                        e.CellStyle.BackColor = System.Drawing.Color.LightGray;
                        dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly = true;
                    }
                }
                else
                {
                    // Combo cells are set editable again on every formatting pass, so earlier
                    // ReadOnly marks never stay on them.
                    dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly = false;
                }
            }
            catch { }
        }


        /// <summary>
        /// Returns true when CategoryIds is null, or when every id in the given set matches one of
        /// CategoryIds; an empty set also gives true. For example, {-2000011} against CategoryIds
        /// {-2000011, -2000014} gives true, and adding -2000023 gives false.
        /// </summary>
        private bool CheckCategories(HashSet<ElementId> categories)
        {
            if (this.CategoryIds == null)
            {
                return true;
            }
            foreach (ElementId id in categories)
            {
                bool found = false;
                foreach (int cat in CategoryIds)
                {
                    if (cat == id.IntegerValue)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a flag set from the controller's selected filter groups. It always starts from
        /// Common, and each recognised group name adds its flag. With getAllGroups, every group
        /// entry adds Architectural, Host, Mechanical, Costs and Assembly. For example, Groups
        /// ["Host", "Costs"] gives Common|Host|Costs.
        /// </summary>
        public ElementFieldGroups GetAgregattedGroups(string categorySelectedParametersXmlFile, bool getAllGroups = false)
        {
            ElementInfoControlerModify2 localController = null;
            if (this.FormController == null)
            {
                localController = new ElementInfoControlerModify2(("grouping_" + categorySelectedParametersXmlFile), categorySelectedParametersXmlFile);
            }
            else
            {
                localController = this.FormController;
                localController.Init(("grouping_" + categorySelectedParametersXmlFile), categorySelectedParametersXmlFile);
            }
            if (this.FormDefaultParameters != null && this.FormDefaultParameters.Count > 0)
            {
                localController.FormDefaultParameters = this.FormDefaultParameters;
            }
            BIDGUI.BidDataFormInfoPersistance.ElementFilter elementFilter;
            GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.ElementFilterSelected elementFilterSelected;

            localController.GetFilter(out elementFilter, out elementFilterSelected);
            GalleTor.Global.ElementFieldGroups agregatedGroups = ElementFieldGroups.Common;

            // An exception during aggregation is swallowed, and the flags gathered up to that
            // point are returned.
            try
            {
                if (elementFilterSelected != null)
                {
                    foreach (string s in elementFilterSelected.Groups)
                    {
                        if (s == "Architectural" || getAllGroups)
                        {
                            agregatedGroups = agregatedGroups | ElementFieldGroups.Architectural;
                        }
                        // Common is already set from the start, so this branch does not change the
                        // result.
                        if (s == "Common")
                        {
                            agregatedGroups = agregatedGroups | ElementFieldGroups.Common;
                        }
                        //Host
                        if (s == "Host" || getAllGroups)
                        {
                            agregatedGroups = agregatedGroups | ElementFieldGroups.Host;
                        }
                        //Mechanical
                        if (s == "Mechanical" || getAllGroups)
                        {
                            agregatedGroups = agregatedGroups | ElementFieldGroups.Mechanical;
                        }
                        //Costs
                        if (s == "Costs" || getAllGroups)
                        {
                            agregatedGroups = agregatedGroups | ElementFieldGroups.Costs;
                        }
                        //Assembly
                        if (s == "Assembly" || getAllGroups)
                        {
                            agregatedGroups = agregatedGroups | ElementFieldGroups.Assembly;
                        }
                    }

                    // When there are only fields and no groups, the result comes from GroupUtils
                    // and replaces the accumulated flags, including Common.
                    if (elementFilterSelected.Groups.Count == 0 && elementFilterSelected.Fields.Count != 0)
                    {
                        agregatedGroups = GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.GroupUtils.GetAgregattedGroupsFromFields(elementFilterSelected, elementFilter);
                    }
                }
            }
            catch { }
            return agregatedGroups;
        }

        /// <summary>
        /// With false, the generic button stays visible but disabled. With true, it is disposed. If
        /// the button is null, nothing happens.
        /// </summary>
        public void DissablePickCategoriesButton(bool destrouButton = false)
        {
            if (this.elementBrowser.bidBrowser.GenericButton1 != null && !destrouButton)
            {
                this.elementBrowser.bidBrowser.GenericButton1.Visible = true;
                this.elementBrowser.bidBrowser.GenericButton1.Enabled = false;
            }
            else if (this.elementBrowser.bidBrowser.GenericButton1 != null && destrouButton)
            {
                try
                {
                    this.elementBrowser.bidBrowser.GenericButton1.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// The browser state is restored here rather than in Load, so it is applied to a form that
        /// is already shown.
        /// </summary>
        private void MODIFY2_TEST_Shown(object sender, EventArgs e)
        {
            if (this.RestoreState)
            {
                this.elementBrowser.RestoreFormState();
            }

        }

        /// <summary>
        /// The saved position is applied first, and the form is forced back to Normal, since a
        /// previous Adjust View may have minimised it.
        /// </summary>
        private void MODIFY2_TEST_Load(object sender, EventArgs e)
        {
            SetPosition();
            WindowState = FormWindowState.Normal;

            if (this.FormMultiConfigurationController != null && this.FormMultiConfigurationController.SortFilterController != null)//restore session sort fliter
            {
                this.FormMultiConfigurationController.SetSortFilter();
            }
        }

        /// <summary>
        /// Runs on every activation, for example when the user returns from the Revit window. It
        /// re-selects the browsed elements when RefreshActiveViewAfterFormIsActivated is set.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (this.RefreshActiveViewAfterFormIsActivated)
            {
                this.elementBrowser._bem.SelectElementsInProject(true);

            }
        }

        /// <summary>
        /// The location is saved on every close. The dynamic section box checkbox is stored in its
        /// session variable only when the form closes with OK.
        /// </summary>
        private void MODIFY2_TEST_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveFormLocation();

            //save session vars

            if (this.elementBrowser != null && elementBrowser._bem != null && elementBrowser._bem.CheckBoxDynamicSectionBox != null && this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                //save box checked var
                ElementBrowserModify2.dynamicCheckboxCheckedSessionVar = elementBrowser._bem.CheckBoxDynamicSectionBox.Checked;
            }
            try
            {
                // The tree-dependence session value is saved on every close, and any failure is
                // ignored so that closing still goes ahead.
                if (this.elementBrowser != null && this.elementBrowser.bidBrowser != null && this.elementBrowser.bidBrowser.CheckBoxInverseTreeDependence != null)//save TreeInverseDependenceCheckBox
                {
                    this.elementBrowser.bidBrowser.SetClashDepenedenceSessionValue();
                }
            }
            catch { }
        }



        /// <summary>
        /// The browser is told about the cancel before DialogResult is set and the form closes.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.elementBrowser.ButtonCancelClicked();
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// In a modal dialog, this sets UserAdjustsElementSelection and then either minimises or
        /// closes the form, and closing a modal form this way returns Cancel. In a modeless form it
        /// reloads the browser data instead.
        /// </summary>
        public void buttonAdjustView_Click(object sender, EventArgs e)
        {
            if (this.Modal) //depinde daca e dialog sau form
            {
                this.ExitCode = Global.FormExitCodes.UserAdjustsElementSelection;
                if (this.MinimizeFormOnAdjustView)
                {
                    this.WindowState = FormWindowState.Minimized;
                }
                else
                {
                    this.Close();
                }
            }
            else
            {
                this.elementBrowser.RefreshDataHEAVY(false, true);
            }
        }

        /// <summary>
        /// Each row that has at least one chosen item becomes a MappingElementInfo for its element,
        /// holding the chosen items in mappedTo. Each item is stamped with its column name. For
        /// example, a row for wall W1 with item X picked in column "A" and nothing in "B" gives one
        /// entry for W1 with mappedTo [X].
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            //Save grid assignments into the mapping
            try
            {
                // When there are no rows or no mapping columns, nothing is saved and the result is
                // Cancel.
                if (this.elementBrowser._dataTable != null && this.elementBrowser._dataTable.Rows != null && this.elementBrowser._dataTable.Rows.Count > 0 && mappingColumnData != null && mappingColumnData.Count > 0)
                {
                    List<MappingElementInfo> mei = new List<MappingElementInfo>();
                    foreach (DataRow row in this.elementBrowser._dataTable.Rows)
                    {
                        List<MappingElementInfo> mappedTo = null;
                        foreach (MappingColumnData mCD in mappingColumnData)
                        {
                            if (this.elementBrowser._dataTable.Columns.Contains(mCD.AdditionalColumn.ColumnName))
                            {
                                MappingElementInfo mmei = row[mCD.AdditionalColumn.ColumnName] as MappingElementInfo;
                                if (mmei != null)
                                {
                                    if (mappedTo == null)
                                    {
                                        mappedTo = new List<MappingElementInfo>();
                                    }
                                    // The column name is written onto the chosen object itself;
                                    // AssignDefaultValues later uses it to find the right column
                                    // again.
                                    mmei.MappingColumnName = mCD.AdditionalColumn.ColumnName;
                                    mappedTo.Add(mmei);
                                }
                            }
                        }
                        ElementInfoCS curEle = row["ZALTEZAElementHid"] as ElementInfoCS;
                        if (mappedTo != null && curEle != null)
                        {
                            MappingElementInfo mccei = MappingElementInfo.CreateMappingElementInfo(curEle);
                            if (mccei != null)
                            {
                                mccei.mappedTo = mappedTo;
                                mei.Add(mccei);
                            }
                        }
                    }
                    MappingInfo mi = new MappingInfo(mei);

                    if (this._mappingPersistance != null)
                    {
                        // The mapping is stored in the persistence object and then serialized to
                        // the project.
                        _mappingPersistance.SetOpeningInfo(mi);
                        _mappingPersistance.Serialize(false);

                    }

                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                else
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }
            catch
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            this.Close();
        }


        //
        // Return the view to initial position
        //
        private void SetPosition()
        {
            // A locationX of 0 means nothing was saved yet, so the form opens at (100, 100); a
            // form that was truly closed at x = 0 is treated the same way.
            if (locationX != 0)
            {
                Location = new System.Drawing.Point(locationX, locationY);
                this.Size = new System.Drawing.Size(width, height);
                try
                {
                    // Setting the splitter can throw if the saved distance does not fit the
                    // current size, so a failure is ignored and the default stays.
                    this.elementBrowser.bidBrowser.splitContainer1.SplitterDistance = splitterDistance;
                }
                catch { }
            }
            else
            {
                Location = new System.Drawing.Point(100, 100);
            }
        }


        //
        // save last location upon closing
        //
        private void SaveFormLocation()
        {
            // Position, size and splitter distance go into the static fields that the next
            // instance reads in SetPosition.
            var pt = Location;
            locationX = pt.X;
            locationY = pt.Y;
            MODIFY2_Mapping.height = this.Height;
            MODIFY2_Mapping.width = this.Width;
            try
            {
                splitterDistance = this.elementBrowser.bidBrowser.splitContainer1.SplitterDistance;
            }
            catch { }
        }



        /// <summary>
        /// Handles F1 help requests by opening the shared help through ConfigAppDomain.
        /// </summary>
        public void OpenHelp(object sender, HelpEventArgs hlpevent)
        {
            ConfigAppDomain.ShowHelp();
        }
    }
}
