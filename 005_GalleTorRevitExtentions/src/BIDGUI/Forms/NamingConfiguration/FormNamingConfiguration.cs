/*
 * Lets the user build an ordered list of parameters, each with its own prefix and suffix, for
 * naming, and keep such lists as named configurations in a file. The caller sets AllParameters,
 * calls InitializeData to load the file and fill the controls, then shows the form modally and
 * reads SelectedParametersForNumbering after OK. Parameters move from the sorted list box into the
 * grid, where their order and text can be edited. The configuration combo box is bound to
 * _validConfigs, which holds a placeholder entry followed by the stored configurations whose parts
 * all exist among the current parameters. Save, Save As, Rename, Delete and a change of selection
 * write the configuration file immediately.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;
using GalleTor.Utilities;
using Ac.Mui;
using System.Linq;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms.NamingConfiguration
{
    public partial class FormNamingConfiguration : Form
    {
        #region Fields

        /// <summary>
        /// Every parameter that can be offered; it must be set before InitializeData, because both
        /// the filtering of stored configurations and the list box fill read it.
        /// </summary>
        List<ParameterInfoRename> _allParameters;
        /// <summary>
        /// The loaded configuration store; null until InitializeData runs, so the configuration
        /// handlers depend on that call.
        /// </summary>
        RenameConfiguration _configuration;
        /// <summary>
        /// Data source of the configuration combo box; index 0 is always the placeholder added by
        /// InitializeData, and Delete returns to it.
        /// </summary>
        System.ComponentModel.BindingList<RenameConfig> _validConfigs = new System.ComponentModel.BindingList<RenameConfig>();
        /// <summary>
        /// The configuration whose parts are shown in the grid; OK overwrites its RenameParts with
        /// the grid contents.
        /// </summary>
        RenameConfig _selectedRenameConfig;
        /// <summary>
        /// Cleared while FillConfigurations rebinds the combo box, so the selection events raised
        /// by binding do not save a current configuration or reload the grid.
        /// </summary>
        bool _setSelectionData = true;

        #endregion

        #region Propertis

        public String ConfigFilePath { get; set; }

        public List<ParameterInfoRename> AllParameters 
        {
            get
            {
                return _allParameters;
            }
            set
            {
                _allParameters = value;
            }
        }

        /// <summary>
        /// Holds the grid's rows as parts after OK; if the form is cancelled it still returns the
        /// parts of the last selected configuration.
        /// </summary>
        public List<ParameterInfoRename> SelectedParametersForNumbering
        {
            get 
            {
                return _selectedRenameConfig.RenameParts;
            }
        }
        #endregion

        #region Constructors

        public FormNamingConfiguration(String configFilePath)
        {
            InitializeComponent();

            ConfigFilePath = configFilePath;

            // The configuration control's buttons and combo box are wired to this form's handlers
            // so it can act on its own grid and store.
            smConfigurationControl.buttonSaveAs.Click += buttonSaveAs_Click;
            smConfigurationControl.buttonSave.Click += buttonSave_Click;
            smConfigurationControl.buttonRename.Click += buttonRename_Click;
            smConfigurationControl.buttonDelete.Click += buttonDelete_Click;
            smConfigurationControl.comboBoxConfigurations.SelectedIndexChanged += comboBoxConfigurations_SelectedIndexChanged;

            // Runs after InitializeComponent so that every control exists when its text is
            // localized.
            SetTranslations();
        }          


	    #endregion	
 
		#region Event Handler
		
		private void buttonSaveAs_Click(object sender, EventArgs e)
		{
            // The placeholder caption is added to the existing names so no configuration can be
            // saved under it; the combo handler treats an item with that name as "nothing
            // selected".
            FormGetValue form = new FormGetValue(smConfigurationControl.buttonSaveAs.Text, typeof(string), Ac.Mui.Localization.GetString("messageEnterConfigurationName"));
            List<string> invalidValues = _configuration.GetConfigNames();
            if (invalidValues == null)
            {
                invalidValues = new List<string>();
            }
            invalidValues.Add(Ac.Mui.Localization.GetString("globalCaptionPleaseSelectConfiguration"));
            form.InvalidStringValues = invalidValues;

            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The new configuration takes the grid's current rows as its parts, is added both
                // to the bound list so it appears in the combo box and to the store, and becomes
                // the current one before saving.
                RenameConfig config = new RenameConfig(form.ReturnValue);
                config.RenameParts = GetPartsFromDataGridView();
                _validConfigs.Add(config);
                _configuration.Add(config);

                _configuration.CurrentConfigGuid = config.ConfigGuid;
                _configuration.SaveConfiguration();

                // Selecting it raises SelectedIndexChanged, which enables the management buttons
                // and reloads the grid from the parts just copied from it.
                smConfigurationControl.comboBoxConfigurations.SelectedItem = config;
            }
		}

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // With an empty grid nothing is written, so Save cannot reduce a configuration to zero
            // parts.
            if (dataGridViewMark.Rows != null && dataGridViewMark.Rows.Count > 0)
            {
                RenameConfig renameConfigSelected = smConfigurationControl.comboBoxConfigurations.SelectedItem as RenameConfig;

                if (renameConfigSelected != null)
                {
                    List<ParameterInfoRename> selectedParameters = GetPartsFromDataGridView();
                    renameConfigSelected.RenameParts = selectedParameters;

                    // The store and the bound list are both updated before the file is written, so
                    // the combo box and the file show the same parts.
                    _configuration.UpdateRenameCofig(renameConfigSelected);
                    RenameConfiguration.UpdateConfigInList(renameConfigSelected, ref _validConfigs);
                    _configuration.SaveConfiguration();
                }
            }
        }

        private void buttonRename_Click(object sender, EventArgs e)
        {
            RenameConfig renameConfigSelected = smConfigurationControl.comboBoxConfigurations.SelectedItem as RenameConfig;

            if (renameConfigSelected != null)
            {
                FormGetValue form = new FormGetValue(smConfigurationControl.buttonSaveAs.Text, typeof(string), Ac.Mui.Localization.GetString("messageEnterConfigurationName"));
                form.TexBoxValue.Text = renameConfigSelected.ConfigName;
                List<string> invalidValues = _configuration.GetConfigNames();
                if (invalidValues == null)
                {
                    invalidValues = new List<string>();
                }
                invalidValues.Add(Ac.Mui.Localization.GetString("globalCaptionPleaseSelectConfiguration"));
                form.InvalidStringValues = invalidValues;

                // Only a non-blank name that differs from the current one is applied; cancelling
                // or keeping the name changes nothing.
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK && !String.IsNullOrWhiteSpace(form.ReturnValue) && form.ReturnValue != renameConfigSelected.ConfigName)
                {
                    renameConfigSelected.Name = form.ReturnValue;
                    smConfigurationControl.comboBoxConfigurations.SelectedText = form.ReturnValue;

                    List<ParameterInfoRename> selectedParameters = GetPartsFromDataGridView();
                    renameConfigSelected.RenameParts = selectedParameters;

                    RenameConfiguration.UpdateConfigInList(renameConfigSelected, ref _validConfigs);

                    _configuration.UpdateRenameCofig(renameConfigSelected);

                    // Clearing DataSource and binding again makes the combo box redraw the new
                    // display name; FillConfigurations blocks the selection handler during the
                    // rebind, and the renamed item is then selected again explicitly.
                    smConfigurationControl.comboBoxConfigurations.DataSource = null;
                    FillConfigurations();
                    smConfigurationControl.comboBoxConfigurations.SelectedItem = renameConfigSelected;
                    _configuration.SaveConfiguration();
                }
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            RenameConfig renameConfigSelected = smConfigurationControl.comboBoxConfigurations.SelectedItem as RenameConfig;

            if (renameConfigSelected != null)
            {
                // The bound list entry is found by ConfigGuid rather than by reference, and a
                // missing match is ignored before the store removes and saves.
                RenameConfig deleted = (from config in _validConfigs where config.ConfigGuid == renameConfigSelected.ConfigGuid select config).FirstOrDefault<RenameConfig>();
                if (deleted != null)
                {
                    _validConfigs.Remove(deleted);
                }

                _configuration.RemoveItemFromConfig(renameConfigSelected);
                _configuration.SaveConfiguration();

                // Index 0 is the placeholder, so after a delete the management buttons are
                // disabled and the grid is reloaded from the placeholder's parts.
                smConfigurationControl.comboBoxConfigurations.SelectedIndex = 0;
            }
        }

        private void comboBoxConfigurations_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_setSelectionData)
            {
                RenameConfig renameConfig = smConfigurationControl.comboBoxConfigurations.SelectedItem as RenameConfig;
                if (renameConfig != null)
                {
                    // The placeholder disables Delete, Rename and Save and leaves the stored
                    // current configuration untouched; any other item becomes current and is saved
                    // at once, so GetAllValidConfigsForCurrentParameters preselects it next time.
                    if (renameConfig.Name == Ac.Mui.Localization.GetString("globalCaptionPleaseSelectConfiguration"))
                    {
                        EnableCofigurationManagementButtons(false);
                    }
                    else
                    {
                        EnableCofigurationManagementButtons(true);

                        _configuration.CurrentConfigGuid = renameConfig.ConfigGuid;
                        _configuration.SaveConfiguration();
                    }

                    _selectedRenameConfig = renameConfig;
                    FillSelectedParameters();
                }
            }
        }

        private void EnableCofigurationManagementButtons(bool enable)
        {
            smConfigurationControl.buttonDelete.Enabled = enable;
            smConfigurationControl.buttonRename.Enabled = enable;
            smConfigurationControl.buttonSave.Enabled = enable;
        }

        // Add Parameter to DataGridView
        private void buttonAddItem_Click(object sender, EventArgs e)
        {
            AddParameterInfoForNaming();
        }

        // Remove Parameter from DataGridView
        private void buttonRemoveItem_Click(object sender, EventArgs e)
        {
            RemoveParameterInfoFromNaming();
        }

        private void buttonMoveUp_Click(object sender, EventArgs e)
        {
            MoveUp();
        }

        private void buttonMoveDown_Click(object sender, EventArgs e)
        {
            MoveDown();
        }

        private void FormNamingConfiguration_Load(object sender, EventArgs e)
        {
            // Places the form near the mouse, then enables Add only if the list box already has a
            // selection, which FillAllParametersListBox sets to the first item.
            GalleTor.Revit.Extentions.Utilities.MyGUI.SetFormLocationByMouse(this);

            RefreshAddButtonState();
        }

        /// <summary>
        /// Converts each entry of _allParameters, in order, into an item for the parameter list
        /// box.
        /// </summary>
        public MyListBoxItems ToMyListBoxItems()
        {
            MyListBoxItems returnValue = new MyListBoxItems();

            foreach (ParameterInfoRename parameter in _allParameters)
            {
                returnValue.Add(parameter.ToListBoxItem());
            }

            return returnValue;
        }

        private void SetTranslations()
        {
            Ac.Mui.Localization.SetControlsText(this);
        }

        private void listBoxParameters_DoubleClick(object sender, EventArgs e)
        {
            AddParameterInfoForNaming();
        }

        private void listBoxParameters_Click(object sender, EventArgs e)
        {
            RefreshAddButtonState();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form once this handler returns; the grid is
            // copied into the selected configuration first, so the caller reads the final rows.
            DialogResult = System.Windows.Forms.DialogResult.OK;

            FillSelectedParametersForNumberting();
        }

        private void FillSelectedParametersForNumberting()
        {
            // Without a selected configuration an empty one is created, so
            // SelectedParametersForNumbering still has a list to return.
            if (_selectedRenameConfig == null)
            {
                _selectedRenameConfig = new RenameConfig();
            }

            // The parts are rebuilt from the grid row by row, in display order, replacing whatever
            // parts the configuration object held.
            _selectedRenameConfig.RenameParts = new List<ParameterInfoRename>();

            if(dataGridViewMark.Rows != null && dataGridViewMark.Rows.Count > 0)
            {
                foreach(DataGridViewRow row in dataGridViewMark.Rows)
                {
                    ParameterInfoRename part = this.RowToMarkPart(row);
                    if (part != null)
                    {
                        _selectedRenameConfig.RenameParts.Add(part);
                    }
                }
            }    
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Loads the store, adds the placeholder as the first combo entry and default selection,
        /// then adds the stored configurations that fit the current parameters; one of them
        /// replaces the placeholder as the selection when its ConfigGuid matches the stored current
        /// one.
        /// </summary>
        public void InitializeData()
        {
            _configuration = RenameConfiguration.OpenConfiguration(ConfigFilePath);

            RenameConfig nullParameter = new RenameConfig(Ac.Mui.Localization.GetString("globalCaptionPleaseSelectConfiguration"));
            _selectedRenameConfig = nullParameter;
            _validConfigs.Add(nullParameter);
            // If the store could not be opened only the placeholder is listed.
            if (_configuration != null)
            {
                GetAllValidConfigsForCurrentParameters();
            }

            FillConfigurations();
            FillAllParametersListBox();

            // Selecting the chosen item loads its parts into the grid through the selection
            // handler.
            smConfigurationControl.comboBoxConfigurations.SelectedItem = _selectedRenameConfig;

            // When no stored configuration was preselected, the management buttons start disabled.
            if (_selectedRenameConfig.ConfigName == Ac.Mui.Localization.GetString("globalCaptionPleaseSelectConfiguration"))
            {
                EnableCofigurationManagementButtons(false);
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Double-clicking any grid cell removes the selected rows, as the Remove button does.
        /// </summary>
        private void dataGridViewMark_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            RemoveParameterInfoFromNaming();
        }

        private void FillConfigurations()
        {
            _setSelectionData = false;
            smConfigurationControl.comboBoxConfigurations.DataSource = _validConfigs;
            smConfigurationControl.comboBoxConfigurations.DisplayMember = "ConfigName";
            _setSelectionData = true;
        }

        /// <summary>
        /// A configuration with parts is listed only when each of its parts matches some available
        /// parameter through isEqual; for example, with parameters Width and Height, a
        /// configuration using Width and Mark is dropped. Configurations without parts are always
        /// listed. If _allParameters is empty no stored configuration is listed at all.
        /// </summary>
        private void GetAllValidConfigsForCurrentParameters()
        {
            if (_allParameters != null && _allParameters.Count > 0 
                && _configuration.RenameConfigs != null && _configuration.RenameConfigs.Count > 0)
            {
                String currentConfigGuid = _configuration.CurrentConfigGuid;
                foreach (RenameConfig config in _configuration.RenameConfigs)
                {
                    if (config.RenameParts != null && config.RenameParts.Count > 0)
                    {
                        bool okConfig = true;
                        foreach (ParameterInfoRename parameterInfoRename in config.RenameParts)
                        {
                            ParameterInfoRename isEqual = (from p in _allParameters where p.isEqual(parameterInfoRename) select p).FirstOrDefault<ParameterInfoRename>();
                            if(isEqual == null)
                            {
                                okConfig = false;
                                break;
                            }
                        }

                        if (okConfig)
                        {
                            // Only a listed configuration can become the selection, so a current
                            // configuration that no longer fits leaves the placeholder selected.
                            if (!String.IsNullOrWhiteSpace(currentConfigGuid) && config.ConfigGuid == currentConfigGuid)
                            {
                                _selectedRenameConfig = config;
                            }
                            _validConfigs.Add(config);
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrWhiteSpace(currentConfigGuid) && config.ConfigGuid == currentConfigGuid)
                        {
                            _selectedRenameConfig = config;
                        }
                        _validConfigs.Add(config);
                    }
                }   
            }
        }

        // Fill the _allParameters listBox, please set the _allParameters parameter before call this method.
        private void FillAllParametersListBox()
        {

            if (_allParameters != null && _allParameters.Count > 0)
            {
                // The list box is sorted, so items appear alphabetically rather than in
                // _allParameters order.
                ToMyListBoxItems().ToListBoxItems(this.listBoxParameters.Items);
            }

            if (listBoxParameters.Items.Count > 0)
            {
                listBoxParameters.SelectedIndex = 0;
            }
        }

        private void FillSelectedParameters()
        {
            // Any exception raised while clearing the rows is ignored, and the selected
            // configuration's parts are then appended in stored order.
            try
            {
                dataGridViewMark.Rows.Clear();
            }
            catch
            { }

            if (_selectedRenameConfig != null && _selectedRenameConfig.RenameParts != null && _selectedRenameConfig.RenameParts.Count > 0)
            {
                foreach (ParameterInfoRename part in _selectedRenameConfig.RenameParts)
                {
                    MarkPartToRow(part);
                }
            }
        }

        private void AddParameterInfoForNaming()
        {
            // Every selected list item is appended at the end of the grid; a parameter already in
            // the grid is not checked for, so it can appear more than once.
            foreach (MyListBoxItem selectedItem in listBoxParameters.SelectedItems)
            {
                this.MarkPartToRow(selectedItem.Key as ParameterInfoRename);
            }
        }

        private void RemoveParameterInfoFromNaming()
        {
            // Rows come from DgvUtils.GetSelectedRows and each is removed from the grid.
            List<DataGridViewRow> selectedRows = DgvUtils.GetSelectedRows(dataGridViewMark);
            if (selectedRows != null && selectedRows.Count > 0)
            {
                foreach (DataGridViewRow row in selectedRows)
                {
                    dataGridViewMark.Rows.Remove(row);
                }
            }
        }

        private void MoveUp()
        {
            List<DataGridViewRow> selectedRows = DgvUtils.GetSelectedRows(dataGridViewMark);
            foreach (DataGridViewRow row in selectedRows)
            {
                // The first row cannot move up. For rows A, B, C with C (index 2) selected, a copy
                // goes in at index 1 giving A, C', B, C, and removing the old C leaves A, C', B.
                if (row.Index >= 1)
                {
                    int newIndex = row.Index - 1;
                    ParameterInfoRename movedPart = this.RowToMarkPart(row);

                    MarkPartToRow(movedPart, newIndex);
                    SelectRow(newIndex);

                    dataGridViewMark.Rows.Remove(row);
                }
            }
        }

        private void MoveDown()
        {
            List<DataGridViewRow> selectedRows = DgvUtils.GetSelectedRows(dataGridViewMark);
            foreach (DataGridViewRow row in selectedRows)
            {
                // The last row cannot move down. A copy is inserted two places later because the
                // original is still present: for A, B, C with A (index 0) selected, inserting at 2
                // gives B after removal as B, A', C.
                if (row.Index <= dataGridViewMark.Rows.Count - 2)
                {
                    int newIndex = row.Index + 2;
                    ParameterInfoRename movedPart = this.RowToMarkPart(row);

                    MarkPartToRow(movedPart, newIndex);
                    // The copy's Suffix cell is selected before the original row is removed, so
                    // the selection stays on the row that moved.
                    SelectRow(newIndex);

                    dataGridViewMark.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// Selects the Suffix cell rather than the row because the grid uses cell selection.
        /// </summary>
        private void SelectRow(int index)
        {
            dataGridViewMark.Rows[index].Cells[DataGridViewTextBoxColumnSuffix.Index].Selected = true;
        }

        private void MarkPartToRow(ParameterInfoRename part, int insertAt = -1)
        {
            // A negative insertAt, the default, appends the row after the last one.
            int where = insertAt;
            if (where < 0)
            {
                where = dataGridViewMark.Rows.Count;
            }

            // Values are given in column order: display name, prefix, suffix and the ParameterInfo
            // object kept in the hidden Parameter column, which RowToMarkPart reads back.
            dataGridViewMark.Rows.Insert(where, part.ParameterInfo.Name, part.Prefix, part.Postfix, part.ParameterInfo);
        }

        private ParameterInfoRename RowToMarkPart(DataGridViewRow row)
        {
            // The part is rebuilt from the editable Prefix and Suffix cells and the hidden
            // ParameterInfo; the displayed name is not read because it is derived from
            // ParameterInfo.
            ParameterInfoRename returnValue = new ParameterInfoRename((string)row.Cells[this.DataGridViewTextBoxColumnPrefix.Name].Value, (string)row.Cells[this.DataGridViewTextBoxColumnSuffix.Name].Value, (GalleTor.ElementExtentions.ParameterInfo)row.Cells[DataGridViewTextBoxColumnParameter.Name].Value);
            return returnValue;
        }

        private void RefreshAddButtonState()
        {
            buttonAddItem.Enabled = listBoxParameters.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Returns the grid rows as parts in display order, or an empty list when the grid has no
        /// rows; Save, Save As and Rename store this list.
        /// </summary>
        private List<ParameterInfoRename> GetPartsFromDataGridView()
        {
            List<ParameterInfoRename> returnValue = new List<ParameterInfoRename>();
            if (dataGridViewMark.Rows != null && dataGridViewMark.Rows.Count > 0)
            {
                foreach (DataGridViewRow row in dataGridViewMark.Rows)
                {
                    ParameterInfoRename part = this.RowToMarkPart(row);
                    if (part != null)
                    {
                        returnValue.Add(part);
                    }
                }
            }

            return returnValue;

        }

        #endregion

        #endregion
    }
}
