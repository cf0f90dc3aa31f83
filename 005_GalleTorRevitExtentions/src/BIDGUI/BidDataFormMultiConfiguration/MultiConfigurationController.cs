/*
 * Builds and runs a toolbar of saved configurations for a bid data control. The toolbar holds a
 * dropdown of named configurations, Save As, Save, Rename and Delete buttons, an optional formula
 * recalculation check box and optional schedule controls. A named configuration is a pair of XML
 * files, "sp_<name>.xml" and "sg_<name>.xml", kept in a folder under the configuration folder
 * named after the data's category, or after the multi-category name when there are several
 * categories. Selecting a configuration copies that pair over the working selected-parameters and
 * grouping files, then reloads the data and applies the stored sort and filter. Saving copies the
 * working files back into the pair, and formula files follow whenever a formulas controller
 * exists. InitController must run first, since it supplies the data control and file names. The
 * IsLoaded flag decides whether a selection change loads anything, and the code clears it around
 * selections it makes itself.
 */
using Ac.Mui;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormMultiConfiguration
{
    /// <summary>
    /// Subclasses can override initialization, toolbar building, the click actions and the refresh
    /// step. The protected fields below are the state that all of these read and write.
    /// </summary>
    public class MultiConfigurationController
    {
        #region Properties
        /// <summary>
        /// Parameters configuration file name selected for filtering current data
        /// </summary>
        public string SelectedParametersFileName { get { return (_selectedParametersFileName); } set { _selectedParametersFileName = value; } }

        /// <summary>
        /// Used as the category folder name and as the sort-filter key whenever the bid data holds
        /// more than one category, so every multi-category configuration shares one folder.
        /// </summary>
        public string _multiCategoryName = "_MultiCategoryConfig";
        /// <summary>
        /// This name is relative. It is resolved through ApplicationData.GetFileName before any
        /// copy, delete or formulas call.
        /// </summary>
        protected string _selectedParametersFileName;
        /// <summary>
        /// The working grouping file is deserialized into ElementFilterSelected. Its
        /// ConfigurationName tells which dropdown row is the current configuration.
        /// </summary>
        protected string _groupingFileName;

        /// <summary>
        /// While false, the dropdown's selection handler and GetActiveConfigurationName do nothing.
        /// RefreshControls sets it true at its end, and the save, rename and reselect steps clear
        /// it temporarily so their own selection changes do not load files.
        /// </summary>
        public bool IsLoaded;
        /// <summary>
        /// The constructor replaces this value. Per-category folders are combined under it, for
        /// example "MC\Walls".
        /// </summary>
        protected string _multiConfigurationFolder = "MC";
        protected string panelTableLayoutControlName = "tlpPanel";
        /// <summary>
        /// InitController copies its argument here. RefreshControls then reads it to decide whether
        /// to add the recalculation check box.
        /// </summary>
        public bool InitFormulaRecalculateCheckBox = true;

        /// <summary>
        /// This can be null, and every sort and filter step checks for that and skips itself. Its
        /// FromSelection flag makes the apply and get steps return early until a configuration is
        /// opened or saved.
        /// </summary>
        public SortFilterController SortFilterController;
        /// <summary>
        /// A deserialized copy of the working grouping file. It is reloaded after Save As and
        /// Rename so that its ConfigurationName matches the newly written name.
        /// </summary>
        public ElementFilterSelected _elementFilterSelected;
        protected UcBidData _bidData;
        private FormShowData formShowData;

        public TableLayoutPanel _tableLayoutPanelTopControls;
        public TableLayoutPanel _tableLayoutPanelConfigurationControls;
        /// <summary>
        /// Bound to a DataView over the table built by GetSavedConfigurations. Row 0 is always the
        /// placeholder, whose Value is DBNull.
        /// </summary>
        public ComboBox _comboBoxSavedConfiguration;
        protected Button _buttonSaveAs;
        protected Button _buttonSave;
        protected Button _buttonRename;
        protected Button _buttonDelete;
        public CheckBox _checkBoxUpdateParametersByFormulas;

        /// <summary>
        /// GetSavedConfigurations assigns this as the configuration folder plus the category name.
        /// CopyConfigurationFiles(string) and both UID methods read it, so they need a dropdown
        /// fill to have happened first.
        /// </summary>
        protected string _folder;
        /// <summary>
        /// The key for sort-filter persistence: either the only category name or the multi-category
        /// name. It stays null when the data has no categories, and the sort-filter steps then
        /// skip.
        /// </summary>
        protected string singleCategory;
        #endregion


        #region Shedule way of working


        /// <summary>
        /// Only the folder is set here. The data control, file names and controls come later from
        /// InitController.
        /// </summary>
        public MultiConfigurationController(string ConfigurationFolder)
        {
            _multiConfigurationFolder = ConfigurationFolder;
        }

        /// <summary>
        /// Called by RefreshControls with the top panel, the column index reserved for it and row
        /// 0, so that the caller can place its own controls in that cell.
        /// </summary>
        public System.Action<TableLayoutPanel, int, int> _addSheduleControls;
        /// <summary>
        /// Created by InitController. When present, formula files are copied, moved or reloaded
        /// along with each configuration's files.
        /// </summary>
        public FormulasController _formulasController;
        /// <summary>
        /// Stores the data control, reads the working file names from its content controller, loads
        /// the grouping file and derives singleCategory. If the content controller is null, nothing
        /// is set at all. With full set, it builds the toolbar. Otherwise it only refills the
        /// dropdown and button states, which needs a combo and a button panel from an earlier
        /// RefreshControls; without them, the exceptions are caught and logged inside those
        /// methods.
        /// </summary>
        public virtual void InitController(UcBidData ucBidData, bool full = true, bool initFormulaRecalculateCheckBox = true, string configDefaultName = "")
        {
            this._bidData = ucBidData;
            ElementInfoBidDataController bidFormDataController = ucBidData.FormContentController;
            if (bidFormDataController != null)
            {
                // Stored before RefreshControls runs, because RefreshControls reads the field
                // rather than the argument.
                InitFormulaRecalculateCheckBox = initFormulaRecalculateCheckBox;

                _formulasController = new FormulasController();

                _groupingFileName = bidFormDataController.groupingFileName;
                _selectedParametersFileName = bidFormDataController.selectedParametersFileName;

                // The ConfigurationName read here is what SetSavedConfigurationItem matches
                // against the dropdown text to reselect the current configuration.
                _elementFilterSelected = ApplicationData.DeserializeXml(typeof(ElementFilterSelected), _groupingFileName) as ElementFilterSelected;                

                // Example: categories ["Walls"] give "Walls". ["Walls","Doors"] give
                // "_MultiCategoryConfig". An empty list leaves singleCategory at its previous
                // value.
                List<string> catergories = _bidData.BidDataHolder.GetBidDataCategoryNames();
                if (catergories.Count == 1)
                {
                    singleCategory = catergories[0];
                }
                else if (catergories.Count > 1)
                {
                    singleCategory = _multiCategoryName;
                }

                if (full)
                {
                    RefreshControls(configDefaultName);
                    if (this.SortFilterController != null)
                    {
                        // The handler belongs to the current SortFilterController instance, so it
                        // is attached only when one was assigned before this call.
                        _bidData.FilterAndSortControl.SetRowFilterEvent += new InternalFilterAndSortControl.ListOfObjectsEventHandler(SortFilterController.SetRowFilter);
                    }
                }
                else
                {
                    // Refills and reselects the existing dropdown without creating controls.
                    SetSavedConfiguration();
                    SetConfigurationControls();
                }
            }

        }

        /// <summary>
        /// Build the configuration toolbar and put it into the main layout of the data control.
        /// </summary>
        /// <param name="defaultConfigName"></param>
        public virtual void RefreshControls(string defaultConfigName = "")
        {
            try
            {
                TableLayoutPanel mainControl = _bidData.GetControlByName("tableLayoutPanelMainControl") as TableLayoutPanel;
                if (mainControl != null)
                {
                    _tableLayoutPanelTopControls = new TableLayoutPanel();
                    _tableLayoutPanelConfigurationControls = new TableLayoutPanel();
                    _tableLayoutPanelConfigurationControls.Name = panelTableLayoutControlName;
                    // Layout is suspended while controls are added, so the panels lay out once
                    // after everything is inserted instead of once for each Add.
                    _tableLayoutPanelTopControls.SuspendLayout();
                    _tableLayoutPanelConfigurationControls.SuspendLayout();

                    _comboBoxSavedConfiguration = new ComboBox();
                    // comboBoxSavedConfiguration
                    //
                    _comboBoxSavedConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
                    _comboBoxSavedConfiguration.FormattingEnabled = true;
                    _comboBoxSavedConfiguration.Location = new System.Drawing.Point(0, 0);
                    _comboBoxSavedConfiguration.Name = "comboBoxSavedConfiguration";
                    _comboBoxSavedConfiguration.Size = new System.Drawing.Size(300, 23);
                    _comboBoxSavedConfiguration.Margin = new Padding(0, 3, 3, 3);
                    _comboBoxSavedConfiguration.TabIndex = 0;
                    _comboBoxSavedConfiguration.Anchor = AnchorStyles.Left;
                    // DropDownList stops typed text, so the selection is always one of the bound
                    // rows, which the handlers read as DataRowView.
                    _comboBoxSavedConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    // The handler is attached before binding. Binding raises it, and the IsLoaded
                    // flag, still false at that point on the first build, keeps it from opening a
                    // configuration.
                    _comboBoxSavedConfiguration.SelectedIndexChanged += comboBoxSavedConfiguration_SelectedIndexChanged;

                    //
                    // buttonSaveAs
                    //
                    _buttonSaveAs = new Button();
                    _buttonSaveAs.Anchor = System.Windows.Forms.AnchorStyles.Left;
                    _buttonSaveAs.Location = new System.Drawing.Point(0, 0);
                    _buttonSaveAs.Name = "_buttonSaveAs";
                    _buttonSaveAs.Size = new System.Drawing.Size(64, 23);
                    _buttonSaveAs.MinimumSize = new System.Drawing.Size(64, 23);
                    _buttonSaveAs.TabIndex = 0;
                    _buttonSaveAs.Text = Localization.GetString("globalCaptionSaveAs");
                    _buttonSaveAs.UseVisualStyleBackColor = true;
                    _buttonSaveAs.AutoSize = true;
                    _buttonSaveAs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                    _buttonSaveAs.Click += buttonSaveAs_Click;

                    //
                    // buttonSave
                    //
                    _buttonSave = new Button();
                    _buttonSave.Anchor = System.Windows.Forms.AnchorStyles.Left;
                    _buttonSave.Location = new System.Drawing.Point(0, 0);
                    _buttonSave.Name = "_buttonSave";
                    _buttonSave.Size = new System.Drawing.Size(64, 23);
                    _buttonSave.MinimumSize = new System.Drawing.Size(64, 23);
                    _buttonSave.TabIndex = 0;
                    _buttonSave.Text = Localization.GetString("globalCaptionSave");
                    _buttonSave.UseVisualStyleBackColor = true;
                    _buttonSave.AutoSize = true;
                    _buttonSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                    _buttonSave.Click += buttonSave_Click;

                    //
                    // buttonRename
                    //
                    _buttonRename = new Button();
                    _buttonRename.Anchor = System.Windows.Forms.AnchorStyles.Left;
                    _buttonRename.Location = new System.Drawing.Point(0, 0);
                    _buttonRename.Name = "_buttonRename";
                    _buttonRename.Size = new System.Drawing.Size(64, 23);
                    _buttonRename.MinimumSize = new System.Drawing.Size(64, 23);
                    _buttonRename.TabIndex = 0;
                    _buttonRename.Text = Localization.GetString("globalCaptionRename");
                    _buttonRename.UseVisualStyleBackColor = true;
                    _buttonRename.AutoSize = true;
                    _buttonRename.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                    _buttonRename.Click += buttonRename_Click;

                    //
                    // buttonDelete
                    //
                    _buttonDelete = new Button();
                    _buttonDelete.Anchor = System.Windows.Forms.AnchorStyles.Left;
                    _buttonDelete.Location = new System.Drawing.Point(0, 0);
                    _buttonDelete.Name = "_buttonDelete";
                    _buttonDelete.Size = new System.Drawing.Size(64, 23);
                    _buttonDelete.MinimumSize = new System.Drawing.Size(64, 23);
                    _buttonDelete.TabIndex = 0;
                    _buttonDelete.Text = Localization.GetString("globalCaptionDelete");
                    _buttonDelete.UseVisualStyleBackColor = true;
                    _buttonDelete.AutoSize = true;
                    _buttonDelete.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                    _buttonDelete.Click += buttonDelete_Click;

                    _tableLayoutPanelConfigurationControls.AutoSize = true;
                    _tableLayoutPanelConfigurationControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                    // Five auto-size columns hold the combo, Save As, Save, Rename and Delete in
                    // that order, all in row 0.
                    _tableLayoutPanelConfigurationControls.ColumnCount = 5;
                    _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    _tableLayoutPanelConfigurationControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    _tableLayoutPanelConfigurationControls.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                    _tableLayoutPanelConfigurationControls.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
                    _tableLayoutPanelConfigurationControls.Controls.Add(_comboBoxSavedConfiguration, 0, 0);
                    _tableLayoutPanelConfigurationControls.Controls.Add(_buttonSaveAs, 1, 0);
                    _tableLayoutPanelConfigurationControls.Controls.Add(_buttonSave, 2, 0);
                    _tableLayoutPanelConfigurationControls.Controls.Add(_buttonRename, 3, 0);
                    _tableLayoutPanelConfigurationControls.Controls.Add(_buttonDelete, 4, 0);

                    // 
                    // tableLayoutPanelTopControls
                    //          
                    _tableLayoutPanelTopControls.Location = new System.Drawing.Point(0, 0);
                    _tableLayoutPanelTopControls.Name = "tableLayoutPanelTopControls";
                    _tableLayoutPanelTopControls.RowCount = 1;
                    _tableLayoutPanelTopControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
                    _tableLayoutPanelTopControls.Size = new System.Drawing.Size(608, 29);
                    _tableLayoutPanelTopControls.TabIndex = 0;
                    _tableLayoutPanelTopControls.AutoSize = true;
                    _tableLayoutPanelTopControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                    _tableLayoutPanelTopControls.Dock = System.Windows.Forms.DockStyle.Fill;
                    // Column 0 holds the configuration panel and column 1 takes the remaining
                    // width at 100 percent. The optional controls are appended as further columns.
                    _tableLayoutPanelTopControls.ColumnCount = 2;
                    _tableLayoutPanelTopControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
                    _tableLayoutPanelTopControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
                    // The check box goes in the last column. After raising the count to 3, that is
                    // index 2.
                    if (InitFormulaRecalculateCheckBox && _formulasController != null)
                    {
                        _tableLayoutPanelTopControls.ColumnCount = 3;
                        _tableLayoutPanelTopControls.ColumnStyles.Add(new ColumnStyle());

                        _checkBoxUpdateParametersByFormulas = new CheckBox();
                        _checkBoxUpdateParametersByFormulas.Anchor = System.Windows.Forms.AnchorStyles.Left;
                        _checkBoxUpdateParametersByFormulas.AutoSize = true;
                        _checkBoxUpdateParametersByFormulas.Location = new System.Drawing.Point(12, 279);
                        _checkBoxUpdateParametersByFormulas.Name = "checkBoxUpdateParametersByFormulas";
                        _checkBoxUpdateParametersByFormulas.Size = new System.Drawing.Size(134, 17);
                        _checkBoxUpdateParametersByFormulas.TabIndex = 13;
                        _checkBoxUpdateParametersByFormulas.Text = Localization.GetString("checkBoxUpdateParametersByFormulas");
                        _checkBoxUpdateParametersByFormulas.UseVisualStyleBackColor = true;
                        _checkBoxUpdateParametersByFormulas.CheckedChanged += _checkBoxUpdateParametersByFormulas_CheckedChanged;

                        _tableLayoutPanelTopControls.Controls.Add(_checkBoxUpdateParametersByFormulas, _tableLayoutPanelTopControls.ColumnCount - 1, 0);
                    }
                    if (_addSheduleControls != null)
                    {
                        // With a formulas controller the schedule column is index 3, and without
                        // one it is index 2. Example: formulas controller present but the flag
                        // false gives a count going from 2 to 4, so the schedule controls land in
                        // column 3 and column 2 stays empty.
                        _tableLayoutPanelTopControls.ColumnCount = (_formulasController == null ? 3 : 4);
                        _tableLayoutPanelTopControls.ColumnStyles.Add(new ColumnStyle());
                        _addSheduleControls(_tableLayoutPanelTopControls, _tableLayoutPanelTopControls.ColumnCount - 1, 0);
                    }
                    _tableLayoutPanelTopControls.Controls.Add(_tableLayoutPanelConfigurationControls, 0, 0);

                    
                    // The whole toolbar sits in the main layout's first cell, at column 0, row 0.
                    mainControl.Controls.Add(_tableLayoutPanelTopControls, 0, 0);
                    _tableLayoutPanelConfigurationControls.ResumeLayout(false);
                    _tableLayoutPanelConfigurationControls.PerformLayout();
                    _tableLayoutPanelTopControls.ResumeLayout(false);
                    _tableLayoutPanelTopControls.PerformLayout();
                    // A non-empty default name replaces the localized placeholder text of row 0.
                    if (defaultConfigName != "")
                    {
                        SetSavedConfiguration(null, null, defaultConfigName);
                    }
                    else
                    {
                        SetSavedConfiguration();
                    }                    
                    // IsLoaded becomes true only after binding, reselection and button states are
                    // done, so the selection events raised during setup do not copy any files.
                    SetConfigurationControls();
                    IsLoaded = true;
                }

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" RefreshControls()  ", ex);
            }
        }

        /// <summary>
        /// Writes the check box state into the formulas and saves them to the working file and to
        /// the selected configuration. Setting Checked from code, as
        /// OpenFormulasByCurrentSelectedParametersFile does, also raises this event when the value
        /// changes, so it saves again.
        /// </summary>
        private void _checkBoxUpdateParametersByFormulas_CheckedChanged(object sender, EventArgs e)
        {
            if (_formulasController != null && _formulasController.AvailableFormulasForParameters != null)
            {
                _formulasController.AvailableFormulasForParameters.automaticRecalculateOnLoad = _checkBoxUpdateParametersByFormulas.Checked;
                SaveFormulasByCurrentSelectedParametersFile();

            }
        }

        /// <summary>
        /// Get all existed files of parameters configuration  sp_*.xml and put them to dropdown box
        /// </summary>
        /// <param name="comboBox"></param>
        public void SetSavedConfiguration(ComboBox comboBox = null, Category category = null, string configDefaultName = "")
        {
            try
            {
                ComboBox cb = _comboBoxSavedConfiguration;
                if (comboBox != null) { cb = comboBox; }


                // DataSource is cleared first, because a data-bound ComboBox does not allow its
                // Items collection to be changed.
                cb.DataSource = null;
                cb.Items.Clear();
                DataTable savedConfigurations = GetSavedConfigurations("sp_", category, configDefaultName);
                // A null table leaves the combo empty and unbound.
                if (savedConfigurations != null)
                {
                    cb.DataSource = savedConfigurations.DefaultView;
                    // Files is the shown text and Value is the configuration name. For saved files
                    // both hold the same name, while the placeholder row has a DBNull Value.
                    cb.DisplayMember = "Files";    // text to be displayed in UI
                    cb.ValueMember = "Value";    // value that's stored in the model
                }
                if (comboBox == null)
                {
                    // The previous flag is kept and restored, so the SelectedIndexChanged raised
                    // by reselecting cannot copy a configuration over the working files.
                    bool wasLoaded = IsLoaded;
                    IsLoaded = false;
                    SetSavedConfigurationItem();
                    IsLoaded = wasLoaded;
                }

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetSavedConfiguration()  ", ex);
            }

        }

        /// <summary>
        /// Set dropbox item active
        /// </summary>
        /// <param name="lockEvent"></param>
        private void SetSavedConfigurationItem(bool lockEvent = false)
        {
            if (lockEvent) { IsLoaded = false; }
            for (int cb = 0; cb < _comboBoxSavedConfiguration.Items.Count; cb++)
            {
                DataRowView drv = _comboBoxSavedConfiguration.Items[cb] as DataRowView;


                if (drv[_comboBoxSavedConfiguration.DisplayMember].ToString() == _elementFilterSelected.ConfigurationName)
                {
                    _comboBoxSavedConfiguration.SelectedIndex = cb;
                    break;
                }
            }
            if (lockEvent) { IsLoaded = true; }
        }

        /// <summary>
        /// Read all file names filePrefix_*.xml and create walue/displayValue datatable
        /// </summary>
        /// <param name="filePrefix"></param>
        /// <returns></returns>
        public DataTable GetSavedConfigurations(string filePrefix, Category category = null, string configDefaultName = "")
        {
            try
            {
                string categoryName = null;
                List<string> catergories = null;
                if (category != null)
                {
                    categoryName = category.Name;
                }
                else
                {
                    catergories = _bidData.BidDataHolder.GetBidDataCategoryNames();
                    if (catergories.Count == 1)
                    {
                        categoryName = catergories[0];
                    }
                    else if (catergories.Count > 1)
                    {
                        categoryName = _multiCategoryName;
                    }
                }

                if (categoryName != null)
                {
                    // A side effect that other methods rely on: _folder keeps the folder of the
                    // last fill, including a category passed in explicitly.
                    _folder = Path.Combine(_multiConfigurationFolder, categoryName);
                    string folderFullName = ApplicationData.GetFileName(_folder, ApplicationData.FileExistsAction.None);
                    string[] files = null;
                    // A missing or unreadable folder leaves files null. The list then holds only
                    // the placeholder and any default rows.
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(folderFullName) && Directory.Exists(folderFullName))
                        {
                            files = Directory.GetFiles(folderFullName);
                        }
                    }
                    catch { }

                    DataTable dt = new DataTable();
                    dt.Columns.Add("FullPath");
                    dt.Columns.Add("Files");
                    dt.Columns.Add("Value");
                    dt.Columns.Add("IsDefault", typeof(bool));


                    string textPleaseSelect = Localization.GetString("globalCaptionPleaseSelectGroupOfParameters");
                    if (configDefaultName != "") { textPleaseSelect = configDefaultName; }
                    // FullPath and Value are left DBNull here. The handlers treat a DBNull Value
                    // as "no saved configuration", which disables Save, Rename and Delete.
                    dt.Rows.Add(null, textPleaseSelect, null);
                    if (_bidData != null)
                    {
                        ElementInfoBidDataController elementInfoBidDataController = _bidData.FormContentController;
                        if (elementInfoBidDataController != null && elementInfoBidDataController.DefaultConfiguration != null)
                        {
                            // The selection handler opens rows added here when their Value is
                            // empty and their IsDefault column is true, using FullPath as the file
                            // to copy.
                            elementInfoBidDataController.DefaultConfiguration.AddDefaultConfigurations(ref dt);
                        }
                    }

                    if ((files == null || files.Length == 0) && dt.Rows.Count < 1)
                    {
                        return null;
                    }

                    if (files != null)
                    {
                        foreach (string file in files)
                        {
                            try
                            {
                                string fileName = Path.GetFileName(file);
                                // Example with prefix "sp_": "sp_Base.xml" gives Files and Value
                                // "Base". "sg_Base.xml" fails the comparison. A name shorter than
                                // the prefix throws in Substring and is skipped by the catch
                                // below.
                                if (fileName.Substring(0, filePrefix.Length) == filePrefix)
                                {
                                    string name = Path.GetFileNameWithoutExtension(fileName).Substring(filePrefix.Length);
                                    dt.Rows.Add(file, name, name);
                                }
                            }
                            catch { }
                        }
                    }

                    GC.Collect();
                    return dt;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetSavedConfigurations(string filePrefix)  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Enable the configuration buttons according to the selected configuration
        /// </summary>
        public void SetConfigurationControls()
        {
            try
            {
                List<string> catergories = _bidData.BidDataHolder.GetBidDataCategoryNames();
                if (catergories.Count == 1)
                {
                    _tableLayoutPanelConfigurationControls.Enabled = true;
                }

                DataRowView drv = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                if (drv != null)
                {
                    if (drv["Value"] is System.DBNull)
                    {
                        _buttonDelete.Enabled = false;
                        _buttonRename.Enabled = false;
                        _buttonSave.Enabled = false;
                    }
                    else
                    {
                        _buttonDelete.Enabled = true;
                        _buttonRename.Enabled = true;
                        _buttonSave.Enabled = true;
                    }
                }

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetConfigurationControls()  ", ex);
            }

        }

        #endregion shedule way of working

        /// <summary>
        /// context menu Save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miSave_Click(object sender, EventArgs e)
        {
            SaveFileAs();
        }

        /// <summary>
        /// Asks for a name, prefilled with the current selection. Cancel or an empty answer does
        /// nothing. An existing sp_ file with that name stops the save with a message. Otherwise it
        /// writes the name and a new GUID into the working grouping file, copies both working files
        /// into the new pair, copies formulas, stores the sort and filter, appends a dropdown row
        /// and selects it. Exceptions propagate to the caller.
        /// </summary>
        public virtual void SaveFileAs()
        {
            string configurationName = null;
            FormGetValue form = new FormGetValue(_buttonSaveAs.Text, typeof(string), Localization.GetString("messageEnterConfigurationName"));
            SetSelectedValue(ref form);
            if (form.ShowDialog() == DialogResult.OK)
            {
                configurationName = form.ReturnValue;
            }
            if (!string.IsNullOrEmpty(configurationName))
            {
                string dspFFN = null;
                string dsgFFN = null;
                // Both paths stay null when the data has no categories.
                GetFiles(configurationName, out dspFFN, out dsgFFN);

                if (File.Exists(dspFFN))
                {
                    MessageBoxUtilities.ShowText(Localization.GetString("messageConfiguration001", configurationName), MessageBoxIcon.Exclamation);
                    return;
                }
                string selectedParameterFile = ApplicationData.GetFileName(_selectedParametersFileName, ApplicationData.FileExistsAction.None);

                string grouping = ApplicationData.GetFileName(_groupingFileName, ApplicationData.FileExistsAction.None);

                // The name and UID are written into the working grouping file before copying, so
                // the saved sg_ copy carries them. The working file keeps them too, and
                // reselection below depends on that.
                ElementFilterSelected.SetConfigurationName(grouping, configurationName);
                ElementFilterSelected.SetConfigurationUID(grouping, Guid.NewGuid().ToString());

                InputOutputUtilities.CopyFile(selectedParameterFile, dspFFN);
                InputOutputUtilities.CopyFile(grouping, dsgFFN);

                if (_formulasController != null)
                {
                    _formulasController.CopyFormulasToApropriateConfigurationBySelectedParametersFile(selectedParameterFile, dspFFN);
                }

                // Stored under the configuration name plus ".xml", the same key that SetSortFilter
                // and GetRowsFilterForCurrentConfiguration build from the selected value.
                SerializeSortFilterController(configurationName);
                // Clearing FromSelection lets the later sort and filter get and apply steps run
                // instead of returning early.
                if (this.SortFilterController != null) { SortFilterController.FromSelection = false; }

                // Adding and selecting the row raise SelectedIndexChanged. The flag is cleared so
                // the handler does not copy the just-saved files back over the working files.
                IsLoaded = false;
                AddRow(dspFFN, configurationName);
                // Reloaded so that ConfigurationName holds the new name, which
                // SetSavedConfigurationItem then finds in the new row.
                _elementFilterSelected = ApplicationData.DeserializeXml(typeof(ElementFilterSelected), _groupingFileName) as ElementFilterSelected;

                SetSavedConfigurationItem();
                SetConfigurationControls();
                IsLoaded = true;
            }
        }

        /// <summary>
        /// The placeholder's DBNull Value turns into an empty string, so the dialog gets no default
        /// in that case.
        /// </summary>
        protected void SetSelectedValue(ref FormGetValue form)
        {
            string val = GetSelectedValue();
            if (!string.IsNullOrEmpty(val)) { form.SetDefaultValueString(val); }
        }

        /// <summary>
        /// With no selection, SelectedValue is null and ToString throws. The exception is logged
        /// and null is returned.
        /// </summary>
        protected string GetSelectedValue()
        {
            try
            {
                string retVal = _comboBoxSavedConfiguration.SelectedValue.ToString();
                return retVal;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Appends to the DataTable behind the combo's DataView, so the combo shows the row at
        /// once. IsDefault is left DBNull. If the combo is not bound to a DataView, the exception
        /// is logged and nothing is added.
        /// </summary>
        private void AddRow(string FullPath, string name)
        {
            try
            {
                DataView dataSource = _comboBoxSavedConfiguration.DataSource as DataView;
                DataTable dt = dataSource.Table;
                DataRow newRow = dt.NewRow();

                newRow["FullPath"] = FullPath;
                newRow["Files"] = name;
                newRow["Value"] = name;

                dt.Rows.Add(newRow);
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// Builds the pair's full paths from the data's current categories, not from any category
        /// passed to GetSavedConfigurations. Example: folder "MC", single category "Walls", name
        /// "Base" give "MC\Walls\sp_Base.xml" and "MC\Walls\sg_Base.xml", each resolved through
        /// ApplicationData. With no categories both stay null.
        /// </summary>
        protected void GetFiles(string configurationName, out string dspFFN, out string dsgFFN)
        {
            dspFFN = null;
            dsgFFN = null;
            try
            {
                List<string> catergories = _bidData.BidDataHolder.GetBidDataCategoryNames();
                string categoryName = null;
                if (catergories.Count == 1)
                {
                    categoryName = catergories[0];
                }
                else if (catergories.Count > 1)
                {
                    categoryName = _multiCategoryName;
                }
                if (categoryName != null)
                {
                    string folder = Path.Combine(_multiConfigurationFolder, categoryName);


                    string dspFileName = Path.Combine(folder, "sp_" + configurationName + ".xml");
                    string dsgFileName = Path.Combine(folder, "sg_" + configurationName + ".xml");
                    dspFFN = ApplicationData.GetFileName(dspFileName, ApplicationData.FileExistsAction.None);
                    dsgFFN = ApplicationData.GetFileName(dsgFileName, ApplicationData.FileExistsAction.None);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetFiles(string configurationName, out string dspFFN, out string dsgFFN)  ", ex);
            }
        }

        #region control buttons

        /// <summary>
        /// context menu Delete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miDeleteSelectedConfigurations_Click(object sender, EventArgs e)
        {
            try
            {
                if (formShowData != null)
                {
                    // A set, so that a row with several selected cells is removed once. Example:
                    // cells in rows 2, 5 and 5 give {2, 5}.
                    HashSet<int> rowIndexes = new HashSet<int>();
                    DataGridView dataGridView = formShowData.dataGrid;
                    foreach (DataGridViewCell dataGridViewCell in dataGridView.SelectedCells)
                    {
                        try
                        {
                            string fileToDel = dataGridViewCell.OwningRow.Cells["FullPath"].Value.ToString();
                            File.Delete(fileToDel);

                            rowIndexes.Add(dataGridViewCell.OwningRow.Index);
                        }
                        catch
                        {

                        }
                    }
                    try
                    {
                        // Removed from the highest index down, so removing row 5 does not shift
                        // row 2.
                        foreach (int rowIndex in rowIndexes.OrderByDescending(i => i))
                        {
                            dataGridView.Rows.RemoveAt(rowIndex);
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" miDeleteSelectedConfigurations_Click(object sender, EventArgs e)  ", ex);
            }
        }

        /// <summary>
        /// Get the filename without .xml pattern from dropdown panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void comboBoxSavedConfiguration_SelectedIndexChanged(Object sender, EventArgs e)
        {
            try
            {
                if (IsLoaded && _comboBoxSavedConfiguration.SelectedValue != null)
                {
                    // While binding is in progress, before ValueMember is set, a bound ComboBox
                    // reports the whole DataRowView as SelectedValue. That case is ignored.
                    if (_comboBoxSavedConfiguration.SelectedValue is DataRowView) { return; }
                    if (!string.IsNullOrEmpty(_comboBoxSavedConfiguration.SelectedValue.ToString()))
                    {
                        OpenConfiguration1(_comboBoxSavedConfiguration.SelectedValue.ToString());
                    }
                    else
                    {
                        DataRowView drv = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                        if (drv != null && GalleTor.Revit.Extentions.Utilities.DataSetUtilities.GetValueBool(drv.Row, "IsDefault"))
                        {
                            OpenConfigurationDefault(drv["FullPath"].ToString());
                        }
                    }
                    if (_comboBoxSavedConfiguration.SelectedIndex == 0 && _bidData != null)
                    {
                        _bidData.ResetInternalRowFilter();
                    }
                    SetConfigurationControls();
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" comboBoxSavedConfiguration_SelectedIndexChanged(object sender, EventArgs e)  ", ex);
            }
        }

        /// <summary>
        /// Rebuilds the grid by reloading the working selected-parameters and grouping files. It
        /// does nothing before InitController has set the data control.
        /// </summary>
        public void UpdateBIDDataBySelectedConfiguration()
        {
            if (_bidData != null)
            {
                _bidData.RefreshBIDDataByReloadingSelectedParametersAndGrouping(); 
            }
        }

        /// <summary>
        /// The files are copied before the refresh, because the refresh reloads from them.
        /// FromSelection is cleared so the refresh also gets and applies the stored sort and
        /// filter.
        /// </summary>
        protected void OpenConfiguration1(string configurationName)
        {
            CopyConfigurationFiles(configurationName);
            if (this.SortFilterController != null) { SortFilterController.FromSelection = false; }
            CloseDataRefresh();
        }

        /// <summary>
        /// Copies sp_/sg_ of the named configuration from _folder over the working files. The
        /// targets are resolved with FileExistsAction.Delete and the sources with None. It then
        /// copies the formula files and reloads the formulas, which also updates the recalculation
        /// check box.
        /// </summary>
        public void CopyConfigurationFiles(string configurationName)
        {
            string dspFFN = Path.Combine(_folder, "sp_" + configurationName + ".xml");
            string dsgFFN = Path.Combine(_folder, "sg_" + configurationName + ".xml");
            string sourceSP = ApplicationData.GetFileName(dspFFN, ApplicationData.FileExistsAction.None);
            string sourceSG = ApplicationData.GetFileName(dsgFFN, ApplicationData.FileExistsAction.None);
            string targetSP = ApplicationData.GetFileName(_selectedParametersFileName, ApplicationData.FileExistsAction.Delete);
            string targetSG = ApplicationData.GetFileName(_groupingFileName, ApplicationData.FileExistsAction.Delete);

            InputOutputUtilities.CopyFile(sourceSP, targetSP);
            InputOutputUtilities.CopyFile(sourceSG, targetSG);

            if (this._formulasController != null)
            {
                this._formulasController.CopyFormulasFilesBySelectedParametersFile(sourceSP, targetSP);

                OpenFormulasByCurrentSelectedParametersFile();

            }
        }

        /// <summary>
        /// Takes the category explicitly and writes to per-category global files instead of the
        /// working file names. Example: category "Walls" and configuration "Base" copy
        /// "MC\Walls\sp_Base.xml" to "sp_Walls.xml" and "MC\Walls\sg_Base.xml" to
        /// "grouping_sp_Walls.xml". Formula files are copied, but neither the formulas nor the data
        /// are reloaded.
        /// </summary>
        public void CopyConfigurationFiles(string categoryName, string configurationName)
        {
            string folder = Path.Combine(this._multiConfigurationFolder, categoryName);

            string sspfn = Path.Combine(folder, "sp_" + configurationName + ".xml");
            string ssgfn = Path.Combine(folder, "sg_" + configurationName + ".xml");
            string sourceSP = ApplicationData.GetFileName(sspfn, ApplicationData.FileExistsAction.None);
            string sourceSG = ApplicationData.GetFileName(ssgfn, ApplicationData.FileExistsAction.None);

            string globalName = "sp_" + categoryName + ".xml";
            string targetSP =
                ApplicationData.GetFileName(globalName, ApplicationData.FileExistsAction.Delete);
            string targetSG = ApplicationData.GetFileName("grouping_" + globalName, ApplicationData.FileExistsAction.Delete);

            InputOutputUtilities.CopyFile(sourceSP, targetSP);
            InputOutputUtilities.CopyFile(sourceSG, targetSG);

            if (this._formulasController != null)
            {
                this._formulasController.CopyFormulasFilesBySelectedParametersFile(sourceSP, targetSP);
            }
        }

        /// <summary>
        /// Opens a default row. Its FullPath names the parameters file, and the grouping file sits
        /// beside it with a "grouping_" prefix. Example: "C:\X\sp_Walls.xml" pairs with
        /// "C:\X\grouping_sp_Walls.xml". Both are copied over the working files and the data is
        /// refreshed. No formula files are copied and FromSelection is left as it is.
        /// </summary>
        protected void OpenConfigurationDefault(string fileName)
        {
            string targetSP = fileName;
            string directory = Path.GetDirectoryName(fileName);
            string fileGroup = "grouping_" + Path.GetFileName(fileName);
            string targetSG = Path.Combine(directory, fileGroup);

            string sourceSP = ApplicationData.GetFileName(this._selectedParametersFileName, ApplicationData.FileExistsAction.Delete);
            string sourceSG = ApplicationData.GetFileName(this._groupingFileName, ApplicationData.FileExistsAction.Delete);

            // Copies the default pair over the working files, the same direction as opening a
            // named configuration.
            InputOutputUtilities.CopyFile(targetSP, sourceSP);
            InputOutputUtilities.CopyFile(targetSG, sourceSG);
            CloseDataRefresh();
        }

        /// <summary>
        /// Button -> Click event, Save configuration as ...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSaveAs_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileAs();
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" buttonSaveAs_Click(object sender, EventArgs e)  ", ex);

            }

        }

        /// <summary>
        /// Button -> Click event, Delete parameters configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            DeleteClick();
        }

        /// <summary>
        /// Does nothing for the placeholder. It takes the name from the combo text, moves the
        /// selection to row 0 before touching files, deletes the pair and the stored sort and
        /// filter, then removes the row from the view. When IsLoaded is true, moving to row 0
        /// resets the row filter and disables the buttons without loading anything. The working
        /// files keep the deleted configuration's content.
        /// </summary>
        public virtual void DeleteClick()
        {
            try
            {
                DataRowView drv = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                if (drv != null && drv["Value"] is System.DBNull) { return; }

                int index = _comboBoxSavedConfiguration.SelectedIndex;
                string value = _comboBoxSavedConfiguration.Text;
                string spFile = null;
                string sgFile = null;
                GetFiles(value, out spFile, out sgFile);
                // The selected index is stored beforehand because this change moves the selection.
                // Without it, the Delete call below could not find the row.
                _comboBoxSavedConfiguration.SelectedIndex = 0;


                InputOutputUtilities.DeleteFile(spFile);
                InputOutputUtilities.DeleteFile(sgFile);

                if (SortFilterController != null && !String.IsNullOrEmpty(singleCategory))
                {
                    SortFilterController.Delete(singleCategory, value);
                }

                DataView dataSource = _comboBoxSavedConfiguration.DataSource as DataView;
                dataSource.Delete(index);

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" buttonDelete_Click(object sender, EventArgs e)  ", ex);
            }

        }
        /// <summary>
        /// Button -> Click event, Rename configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonRename_Click(object sender, EventArgs e)
        {
            RenameClick();

        }

        /// <summary>
        /// Does nothing when only the placeholder exists or the placeholder is selected. The new
        /// name may differ from the old one only in case, for example "base" to "Base", while any
        /// other existing name is refused. The old pair is deleted and the working files are copied
        /// into the new pair, so a rename also saves the current working state. Formulas are moved
        /// and the sort and filter are renamed.
        /// </summary>
        public virtual void RenameClick()
        {
            try
            {
                if (_comboBoxSavedConfiguration.Items.Count < 2) { return; }
                string currentValue = null;
                DataRowView drv = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                if (drv["Value"] is System.DBNull) { return; }
                currentValue = drv["Value"].ToString();
                string configurationName = null;
                FormGetValue form = new FormGetValue(_buttonRename.Text, typeof(string), Localization.GetString("messageEnterConfigurationName"));
                SetSelectedValue(ref form);
                if (form.ShowDialog() == DialogResult.OK)
                {
                    configurationName = form.ReturnValue;
                }
                if (!string.IsNullOrEmpty(configurationName))
                {
                    string dspFFN = null;
                    string dsgFFN = null;

                    GetFiles(configurationName, out dspFFN, out dsgFFN);
                    // The current name is allowed, ignoring case, so that renaming to the same
                    // name with different letter case does not hit the existing-file check.
                    if (!string.Equals(configurationName, currentValue, StringComparison.OrdinalIgnoreCase) && File.Exists(dspFFN))
                    {
                        MessageBoxUtilities.ShowText(Localization.GetString("messageConfiguration001", configurationName), MessageBoxIcon.Exclamation);
                        return;
                    }

                    GetFiles(currentValue, out dspFFN, out dsgFFN);

                    InputOutputUtilities.DeleteFile(dspFFN);
                    InputOutputUtilities.DeleteFile(dsgFFN);

                    string selectedParameterFile = ApplicationData.GetFileName(this._selectedParametersFileName, ApplicationData.FileExistsAction.None);
                    string grouping = ApplicationData.GetFileName(this._groupingFileName, ApplicationData.FileExistsAction.None);

                    // The new name goes into the working grouping file before the copy, so the new
                    // sg_ file and the reloaded _elementFilterSelected both carry it.
                    ElementFilterSelected.SetConfigurationName(grouping, configurationName);
                    GetFiles(configurationName, out dspFFN, out dsgFFN);

                    InputOutputUtilities.CopyFile(selectedParameterFile, dspFFN);
                    InputOutputUtilities.CopyFile(grouping, dsgFFN);

                    if (this._formulasController != null)
                    {
                        this._formulasController.MoveFileBySelectedParametersFile(selectedParameterFile, dspFFN);
                    }

                    if (SortFilterController != null && !String.IsNullOrEmpty(singleCategory))
                    {
                        SortFilterController.Rename(singleCategory, currentValue, configurationName);
                    }

                    _elementFilterSelected = ApplicationData.DeserializeXml(typeof(ElementFilterSelected), this._groupingFileName) as ElementFilterSelected;

                    DataRowView drv1 = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                    // The row is updated in place from the reloaded grouping, so its text and
                    // Value become the new name and FullPath the new sp_ path.
                    drv1["Files"] = _elementFilterSelected.ConfigurationName;
                    drv1["Value"] = _elementFilterSelected.ConfigurationName;
                    drv1["FullPath"] = dspFFN;

                    // Clearing the flag lets the combo move to row 0 and back by name without
                    // reloading, since only the row's text changed. Afterwards the flag is set
                    // true, whatever it was before.
                    IsLoaded = false;
                    _comboBoxSavedConfiguration.SelectedIndex = 0;
                    SetSavedConfigurationItem();
                    IsLoaded = true;
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" buttonRename_Click(object sender, EventArgs e)  ", ex);
            }

        }

        /// <summary>
        /// Button -> Click event, Save parameters configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            SaveClick();
        }

        /// <summary>
        /// Falls back to Save As when only the placeholder exists or the placeholder is selected.
        /// Otherwise it overwrites the selected pair with the working files, after writing the
        /// configuration name into the working grouping. It then stores the sort and filter and
        /// copies the formula files. The existing UID in the grouping file is kept. With no
        /// selected row, nothing happens.
        /// </summary>
        public virtual void SaveClick()
        {
            try
            {
                if (_comboBoxSavedConfiguration.Items.Count < 2)
                {
                    SaveFileAs(); //save as
                    return;
                }
                DataRowView drv = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                if (drv != null)
                {
                    if (drv["Value"] is System.DBNull)
                    {
                        SaveFileAs();
                        return;
                    }
                    string selectedParameterValue = drv["Value"].ToString();

                    string dspFFN = null;
                    string dsgFFN = null;

                    GetFiles(selectedParameterValue, out dspFFN, out dsgFFN);

                    InputOutputUtilities.DeleteFile(dspFFN);
                    InputOutputUtilities.DeleteFile(dsgFFN);

                    string selectedParameterFile = ApplicationData.GetFileName(this._selectedParametersFileName, ApplicationData.FileExistsAction.None);
                    string grouping = ApplicationData.GetFileName(this._groupingFileName, ApplicationData.FileExistsAction.None);

                    ElementFilterSelected.SetConfigurationName(grouping, selectedParameterValue);

                    InputOutputUtilities.CopyFile(selectedParameterFile, dspFFN);
                    InputOutputUtilities.CopyFile(grouping, dsgFFN);

                    SerializeSortFilterController(_comboBoxSavedConfiguration.SelectedValue.ToString());

                    if (this._formulasController != null)
                    {
                        this._formulasController.CopyFormulasFilesBySelectedParametersFile(selectedParameterFile, dspFFN);
                    }

                }

            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" buttonSave_Click(object sender, EventArgs e)  ", ex);

            }

        }

        /// <summary>
        /// Applies the sort and filter stored under the selected configuration to the data control.
        /// It is skipped when FromSelection is true or there is no category, and its exceptions are
        /// ignored. With the placeholder selected, the DBNull value makes the key just ".xml".
        /// </summary>
        public void SetSortFilter()
        {
            if (SortFilterController != null)
            {
                if (SortFilterController.FromSelection)
                {
                    return;
                }
                if (!String.IsNullOrEmpty(singleCategory))
                {
                    try
                    {
                        SortFilterController.SetSortAndFilter(ref this._bidData, singleCategory, _comboBoxSavedConfiguration.SelectedValue.ToString() + ".xml", true);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Uses the same key as SetSortFilter, but reads the stored sort and filter through
        /// GetSortAndFilter ahead of the data reload.
        /// </summary>
        public void GetRowsFilterForCurrentConfiguration()
        {
            if (SortFilterController != null)
            {
                if (SortFilterController.FromSelection)
                {
                    return;
                }
                if (!String.IsNullOrEmpty(singleCategory))
                {
                    try
                    {
                        SortFilterController.GetSortAndFilter(ref this._bidData, singleCategory, _comboBoxSavedConfiguration.SelectedValue.ToString() + ".xml");
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// singleCategory is not checked here, unlike the get and apply steps. The key is the name
        /// plus ".xml", which matches what those steps build later.
        /// </summary>
        protected void SerializeSortFilterController(string serializationName)
        {
            if (SortFilterController != null)
            {
                SortFilterController.Serialize(singleCategory, serializationName + ".xml", _bidData);
            }
        }

        /// <summary>
        /// Called after the working files change: loads the configuration's sort and filter, so
        /// that the tree is built with them, reloads the grid from the files and applies them.
        /// </summary>
        public virtual void CloseDataRefresh()
        {
            // The order matters: the stored filter is read before the reload, the data is reloaded
            // from the working files, and only then are the sort and filter applied to the rebuilt
            // data.
            GetRowsFilterForCurrentConfiguration();
            UpdateBIDDataBySelectedConfiguration();
            SetSortFilter();
        }

        /// <summary>
        /// Get active configuration name
        /// </summary>
        /// <returns></returns>
        public string GetActiveConfigurationName()
        {
            try
            {
                if (IsLoaded)
                {
                    if (!string.IsNullOrEmpty(_comboBoxSavedConfiguration.SelectedValue.ToString()))
                    {
                        return _comboBoxSavedConfiguration.SelectedValue.ToString();
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" string GetActiveConfigurationName()  ", ex);
            }
            return "";
        }

        /// <summary>
        /// Writes the UID into the saved sg_ file of the active configuration under _folder, not
        /// into the working grouping file. It does nothing when no named configuration is active.
        /// </summary>
        public void SetConfigurationUID(string UID)
        {
            try
            {
                string dscName = this.GetActiveConfigurationName();
                if (!String.IsNullOrWhiteSpace(dscName))
                {
                    string pathFile = ApplicationData.GetFileName(Path.Combine(_folder, "sg_" + dscName + ".xml"),
                            ApplicationData.FileExistsAction.None);
                    ElementFilterSelected.SetConfigurationUID(pathFile, UID);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" SetConfigurationUID(string UID)  ", ex);
            }

        }

        /// <summary>
        /// Reads the UID back from the same sg_ file that SetConfigurationUID writes. It returns ""
        /// before loading, without a named configuration, or when reading fails.
        /// </summary>
        public string GetActiveConfigurationUID()
        {
            try
            {
                if (IsLoaded)
                {
                    string dscName = this.GetActiveConfigurationName();
                    if (!String.IsNullOrWhiteSpace(dscName))
                    {
                        string pathFile = ApplicationData.GetFileName(Path.Combine(_folder, "sg_" + dscName + ".xml"),
                            ApplicationData.FileExistsAction.None);
                        return ElementFilterSelected.DeserializeXml(pathFile).UID;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" string GetActiveConfigurationScheduleUID()  ", ex);
            }
            return "";
        }

        #endregion control buttons
        #region Formulas Controller
        /// <summary>
        /// Loads the formulas belonging to the working parameters file and copies their recalculate
        /// flag into the check box. A changed value raises CheckedChanged, which saves the formulas
        /// back.
        /// </summary>
        internal void OpenFormulasByCurrentSelectedParametersFile()
        {
            if (_formulasController != null)
            {
                _formulasController.OpenFormulasByCurrentSelectedParametersFile(_selectedParametersFileName);

                if (_checkBoxUpdateParametersByFormulas != null && _formulasController.AvailableFormulasForParameters != null)
                {
                    _checkBoxUpdateParametersByFormulas.Checked =
                            _formulasController.AvailableFormulasForParameters.automaticRecalculateOnLoad;

                }
            }
        }

        /// <summary>
        /// Saves the formulas for the working parameters file, then copies them next to the
        /// selected saved configuration.
        /// </summary>
        internal void SaveFormulasByCurrentSelectedParametersFile()
        {
            if (_formulasController != null)
            {
                _formulasController.SaveFormulas(_selectedParametersFileName);

                CopyFormulasFileToApropriateConfigurationPlace();
            }
        }

        /// <summary>
        /// Only runs for a named configuration, not the placeholder or a default row. GetFiles
        /// supplies the saved sp_ path from which the formulas controller derives where the formula
        /// file goes. Any failure is logged.
        /// </summary>
        private void CopyFormulasFileToApropriateConfigurationPlace()
        {
            try
            {
                DataRowView drv = _comboBoxSavedConfiguration.SelectedItem as DataRowView;
                if (drv != null && !(drv["Value"] is System.DBNull))
                {
                    string selectedParameterValue = drv["Value"].ToString();

                    string dspFFN = null;
                    string dsgFFN = null;

                    GetFiles(selectedParameterValue, out dspFFN, out dsgFFN);

                    string selectedParameterFile = ApplicationData.GetFileName(this._selectedParametersFileName, ApplicationData.FileExistsAction.None);

                    _formulasController.CopyFormulasToApropriateConfigurationBySelectedParametersFile(selectedParameterFile, dspFFN);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" Copy files with formulas to apropriate config failed :  ", ex);
            }
        }

        #endregion
    }
}
