/*
 * Shows a Windows Forms dialog that edits one SMConfig for sorting and marking elements, and
 * exposes named configurations to an outside controller through IConfigurationView. The
 * constructor builds the controls, then Initalize stores the parameter set, the config, the mode
 * and the element count, and hides the tabs the config disables. The Load event localizes the
 * text, and OnLoad copies the config into the collectors, labels and check boxes. Each
 * CheckedChanged handler writes straight back into the shared config field, so edits land on that
 * object at once, not only on OK. Configuration buttons and the combo box only raise events;
 * LoadConfiguration swaps in another config and runs Initalize and OnLoad again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.ConfigurationFiles;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;
using GalleTor.Revit.Extentions.Common.FormSettings;
using GalleTor.Revit.Extentions.Utilities;
using Ac.Mui;

using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Forms
{
	/// <summary>
	/// Dialog whose config field is the object being edited; outside code subscribes to the
	/// configuration events and calls LoadConfigurations, LoadConfiguration and SetConfiguration to
	/// drive the combo box.
	/// </summary>
	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
	internal class FormSortMark : System.Windows.Forms.Form, IConfigurationView<DeserializedObjectFromFile<SMConfig>>,GalleTor.Revit.Extentions.Utilities.F1Help
    {

		/// <summary>
		/// Copied onto each configuration passed to LoadConfiguration, so a switched configuration
		/// keeps the same predefined sort-mark parameter that OnLoad shows in
		/// LabelSortMarkParameter.
		/// </summary>
		public SMPredefinedParameters PredefinedParameters = new SMPredefinedParameters();

		/// <summary>
		/// These three settings are copied onto every configuration passed to LoadConfiguration
		/// before Initalize runs, so for a switched configuration they decide which tabs are
		/// removed.
		/// </summary>
		public bool setSortByLines=false;		
        public bool EnableSubNumbering=false;
        public bool EnableEnums=false;
        /// <summary>
        /// Passed to SetData of each configuration given to LoadConfiguration.
        /// </summary>
        public UIApplication _uiApp;

        /// <summary>
        /// Read once in the Load handler: true places the form by the mouse, false restores the
        /// saved form data.
        /// </summary>
        public bool SetFormLocationByMouse;
        /// <summary>
        /// Set to true at the end of OnLoad and again at the end of the Load handler.
        /// </summary>
        public bool isLoaded;
        /// <summary>
        /// All handlers read and write this object; Initalize replaces it when another
        /// configuration is loaded.
        /// </summary>
        public SMConfig config;
        /// <summary>
        /// Source from which every available-parameter list in OnLoad and RefreshSMParameters is
        /// computed.
        /// </summary>
        private GalleTor.Revit.Extentions.Common.Controls.SortMark.Config.SMParameters @params;
        /// <summary>
        /// When true the element label shows the localized "all" text, and elementCount is not
        /// displayed.
        /// </summary>
        private bool globalMode = true;
        private int elementCount;
        
		#region IConfigurationView Members

		/// <summary>
		/// Raised from the combo box's SelectedValueChanged, with the combo box as sender.
		/// </summary>
		public event EventHandler ConfigurationChanged;

        private void comboBoxConfigurations_SelectedValueChanged(object sender, EventArgs e)
        {
            if (ConfigurationChanged != null)
                ConfigurationChanged(sender, e);
        }

        public DeserializedObjectFromFile<SMConfig> SelectedConfiguration
        {
            get
            {
                try
                {
                    // The combo box is bound to the table built by PrepareDataTableScheduleFileds,
                    // so each item is a DataRowView whose Element column holds the configuration.
                    var dataRowView = smConfigurationControl1.comboBoxConfigurations.SelectedItem as DataRowView;
                    if (dataRowView != null)
                        return dataRowView.Row["Element"] as DeserializedObjectFromFile<SMConfig>;
                }
                catch { }

                // Reached when nothing is selected, the item is not a DataRowView, or reading the
                // row throws.
                return null;
            }
            set 
            {
                smConfigurationControl1.comboBoxConfigurations.SelectedItem = value; 
            }
        }

        public event EventHandler NewConfiguration;
        public event EventHandler SaveConfiguration;
        public event EventHandler DeleteConfiguration;
        public event EventHandler RenameConfiguration;
        public event EventHandler SetDefaultConfiguration;

        /// <summary>
        /// Builds a Name/Element table and binds it; the combo box shows Name and uses Element as
        /// SelectedValue. Any exception is swallowed and the old binding stays.
        /// </summary>
        public void LoadConfigurations(IEnumerable<DeserializedObjectFromFile<SMConfig>> configurations)
        {
            try
            {
                var data = PrepareDataTableScheduleFileds(configurations);
                smConfigurationControl1.comboBoxConfigurations.DataSource = data;
                smConfigurationControl1.comboBoxConfigurations.DisplayMember = "Name";
                smConfigurationControl1.comboBoxConfigurations.ValueMember = "Element";
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing for null. The form-level settings are pushed onto the item first because
        /// Initalize reads EnableEnums and EnableSubNumbering to remove tabs, and OnLoad reads
        /// PredefinedParameters. If a copy step throws, the rest of that block is skipped but
        /// Initalize and OnLoad still run.
        /// </summary>
        public void LoadConfiguration(DeserializedObjectFromFile<SMConfig> configuration)
        {
            try
            {
                if (configuration != null)
                {
                    
                    try
                    {
                        configuration.Item.SetData(this._uiApp);
                        configuration.Item.EnableEnums = this.EnableEnums;
                        configuration.Item.EnableSubNumbering = this.EnableSubNumbering;
                        configuration.Item.SetSortByLines(this.setSortByLines);
                        // Runs with the form's parameter set before OnLoad fills the collectors
                        // from the item's lists.
                        configuration.Item.FixAndRemoveNonAvailableParams(this.@params);
                        configuration.Item.PredefinedParameters = this.PredefinedParameters;
                    }
                    catch { }
                    
                    // After this call, config points at the loaded item, so later handlers write
                    // into it.
                    Initalize(this.@params, configuration.Item, this.globalMode, this.elementCount);
                    OnLoad();

                    try
                    {
                        // An item whose ConfigurationGUID is "-1" gets Delete, Rename and Save
                        // disabled; Save As is never touched here and stays usable.
                        EnableDisableConfigurationButtons(configuration.Item.ConfigurationGUID != "-1");
                        
                    }
                    catch
                    {
                    }

                }
            }
            catch (Exception)
            {
            }
        }

        private void EnableDisableConfigurationButtons(bool enable)
        {
            smConfigurationControl1.buttonDelete.Enabled = enable;
            smConfigurationControl1.buttonRename.Enabled = enable;
            smConfigurationControl1.buttonSave.Enabled = enable;

        }

        /// <summary>
        /// One row per configuration, with the name in Name and the wrapper object itself in
        /// Element. Sorting the default view lists the combo box by name, for example inputs "B"
        /// then "A" show as "A", "B". An empty sequence gives an empty table, and any exception
        /// gives null.
        /// </summary>
        static DataTable PrepareDataTableScheduleFileds(IEnumerable<DeserializedObjectFromFile<SMConfig>> configurations)
        {
            try
            {
                var data = new DataTable();
                data.Columns.Add("Name", typeof(string));
                data.Columns.Add("Element", typeof(DeserializedObjectFromFile<SMConfig>));

                foreach (var config in configurations)
                {
                    // A configuration whose Item is null throws here, and the whole method then
                    // returns null.
                    data.Rows.Add(config.Item.ConfigurationName, config);
                }

                data.DefaultView.Sort = "Name";


                return data;
            }
            catch (Exception)
            {
            }

            return null;
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (this.DeleteConfiguration != null)
                this.DeleteConfiguration(sender, e);
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (this.SaveConfiguration != null)
                this.SaveConfiguration(sender, e);
        }

        /// <summary>
        /// Save As is forwarded as NewConfiguration; each of these four handlers does nothing when
        /// no one subscribes.
        /// </summary>
        private void buttonSaveAs_Click(object sender, EventArgs e)
        {
            if (this.NewConfiguration != null)
                this.NewConfiguration(sender, e);
        }

        private void buttonRename_Click(object sender, EventArgs e)
        {
            if (this.RenameConfiguration != null)
                this.RenameConfiguration(sender, e);
        }

        /// <summary>
        /// Selects the row whose ConfigurationGUID equals the item's. The loop does not stop at a
        /// match, so when several rows match, the last one stays selected. Rows that fail the cast
        /// or comparison are skipped, and a null item changes nothing.
        /// </summary>
        public void SetConfiguration(DeserializedObjectFromFile<SMConfig> item)
        {
            try
            {
                if (item != null)
                {
                    foreach (DataRowView dataRowView in smConfigurationControl1.comboBoxConfigurations.Items)
                    {
                        try
                        {
                            var dataRowConfig = dataRowView.Row["Element"] as DeserializedObjectFromFile<SMConfig>;
                            if (dataRowConfig.Item.ConfigurationGUID == item.Item.ConfigurationGUID)
                            {
                                this.smConfigurationControl1.comboBoxConfigurations.SelectedItem = dataRowView;
                            }
                        }
                        catch { }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// InitializeComponent must come first, because Initalize removes tab pages and sets the
        /// descending radio button. The combo handler is attached after Initalize, so nothing
        /// raises ConfigurationChanged during construction. Only the config reference is stored;
        /// the ref argument is not reassigned.
        /// </summary>
        public FormSortMark(GalleTor.Revit.Extentions.Common.Controls.SortMark.Config.SMParameters @params, ref SMConfig config, bool globalMode, int elementCount)
        {
            InitializeComponent();

            this.Initalize(@params, config, globalMode, elementCount);

            this.smConfigurationControl1.comboBoxConfigurations.SelectedValueChanged += new EventHandler(comboBoxConfigurations_SelectedValueChanged);
            this.smConfigurationControl1.buttonDelete.Click += new EventHandler(buttonDelete_Click);
            this.smConfigurationControl1.buttonSave.Click += new EventHandler(buttonSave_Click);
            this.smConfigurationControl1.buttonSaveAs.Click += new EventHandler(buttonSaveAs_Click);
            this.smConfigurationControl1.buttonRename.Click += new EventHandler(buttonRename_Click);
            // The configuration group box is localized here, not in SetMultiLanguage.
            this.groupBoxConfigurations.Text = Localization.GetString("FormSDConfig_GroupConfiguration");
        }

        /// <summary>
        /// Shared by the constructor and LoadConfiguration. Tabs are only removed, never added
        /// back.
        /// </summary>
        private void Initalize(GalleTor.Revit.Extentions.Common.Controls.SortMark.Config.SMParameters @params, SMConfig config, bool globalMode, int elementCount)
        {
            this.@params = @params;
            this.config = config;
            this.globalMode = globalMode;
            this.elementCount = elementCount;

            if (!this.config.EnableEnums)
                this.TabControl1.TabPages.Remove(this.TabPageMarks);

            if (!this.config.EnableSubNumbering)
                this.TabControl1.TabPages.Remove(this.TabPageSubNumbering);

            // Ascending starts checked by the designer; checking Descending clears it through
            // radio grouping, and radioButtonDescending_CheckedChanged then writes the same value
            // back into config.
            radioButtonDescending.Checked = config.DescendingSort;
        }

        private void FormSortAndMark_Load(object sender, EventArgs e)
        {
            // Text is localized before OnLoad so the element label's localized "all" text and the
            // values land on a localized form.
            SetMultiLanguage();

            OnLoad();

            if(SetFormLocationByMouse)
               MyGUI.SetFormLocationByMouse(this);
            else
               FormSettingsManagerSortMarkBID.LoadFormData(this);

            this.isLoaded = true;
        }

        /// <summary>
        /// Pushes every setting of config into the controls, and leaves the ones tied to
        /// non-compact sorting disabled when that option is on. LoadConfiguration calls it again
        /// after switching configurations.
        /// </summary>
        private void OnLoad()
        {
            this.LabelSortMarkCategory.Text = config.CategoryName;
            this.LabelSortMarkParameter.Text = config.PredefinedParameters.ParameterSortMark.InternalName;
            // For example, globalMode false with elementCount 12 shows "12"; globalMode true
            // ignores the count.
            this.LabelSortMarkElements.Text = !globalMode ? elementCount.ToString() : Localization.GetString("FormSortMark_LabelSortMarkElements_All");

            this.SmParameterCollectorGroupBy.AllParameters = config.AvailableParametersForGroupBy(@params);
            this.SmParameterCollectorGroupBy.SelectedParameters = config.ParamsGroupBy;

            this.SmParameterCollectorNumberBy.AllParameters = config.AvailableParametersForNumberBy(@params);
            this.SmParameterCollectorNumberBy.SelectedParameters = config.ParamsNumberBy;

            // Sub-numbering offers the same candidate list as numbering.
            this.SmParameterCollectorSubNumberBy.AllParameters = config.AvailableParametersForNumberBy(@params);
            this.SmParameterCollectorSubNumberBy.SelectedParameters = config.ParamsSubNumberBy;

            // HaveToleration is set before the data, and SetTolerationText receives the collector
            // by reference to fill its toleration text.
            this.SmParameterCollectorSortBy.HaveToleration = true;
            this.SmParameterCollectorSortBy.AllParameters = config.AvailableParametersForSortBy(@params);
            this.SmParameterCollectorSortBy.SelectedParameters = config.ParamsSortBy;
            config.SetTolerationText(ref this.SmParameterCollectorSortBy);

            this.SmEnumsConfiguratorMarks.Params = config.GetBuildInParameters();
            this.SmEnumsConfiguratorMarks.Enums = config.Enums;

            this.SmMarkConfiguratorSortMark.Mark = config.Mark;
            this.SmMarkConfiguratorSortMark.Parameter = config.PredefinedParameters.ParameterSortMark;
            // Called with false for the full candidate list; RefreshSMParameters calls the same
            // method with true for UsedParameters.
            this.SmMarkConfiguratorSortMark.AllParameters = config.AvailableParametersForMark(@params, false);
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.Checked = config.DoNotNumberTheOnlyItemInGroup;
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.Checked = config.DoNotSubNumberTheOnlyItemInGroup;

            // Runs after all collectors hold the config's selections, so UsedParameters reflects
            // them.
            this.RefreshSMParameters();

            // CheckedChanged fires only when the value changes, so RefreshNonCompact is called
            // explicitly to cover an unchanged value.
            this.CheckBoxNonCompact.Checked = this.config.NonCompactSorting;
            this.checkBoxUseProjectUnitRounding.Checked = this.config.UseProjectUnitRounding;
            this.RefreshNonCompact();

            this.isLoaded = true;



        }

        /// <summary>
        /// Runs after both OK and Cancel, so SetDefaultConfiguration is raised either way, followed
        /// by saving the form data.
        /// </summary>
        private void FormSortAndMark_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this.SetDefaultConfiguration != null)
            {
                this.SetDefaultConfiguration(sender, e);
            }
            
             GalleTor.Revit.Extentions.Common.FormSettings.FormSettingsManagerSortMarkBID.SaveFormData(this);


        }

        /// <summary>
        /// Recomputed after every change in any of the four parameter collectors.
        /// </summary>
        public void RefreshSMParameters()
        {
            this.SmMarkConfiguratorSortMark.UsedParameters = config.AvailableParametersForMark(@params, true);
        }

        /// <summary>
        /// With non-compact sorting on, the four collectors, the marks configurator and both "only
        /// item in group" boxes are disabled. The sort-mark configurator and the rounding box stay
        /// enabled.
        /// </summary>
        private void RefreshNonCompact()
        {
            this.SmParameterCollectorGroupBy.Enabled = !this.config.NonCompactSorting;
            this.SmParameterCollectorNumberBy.Enabled = !this.config.NonCompactSorting;
            this.SmParameterCollectorSubNumberBy.Enabled = !this.config.NonCompactSorting;
            this.SmParameterCollectorSortBy.Enabled = !this.config.NonCompactSorting;
            this.SmEnumsConfiguratorMarks.Enabled = !this.config.NonCompactSorting;
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.Enabled = !this.config.NonCompactSorting;
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.Enabled = !this.config.NonCompactSorting;
        }

        /// <summary>
        /// DialogResult is set before the save event, so a subscriber already sees OK; Close then
        /// triggers FormClosed.
        /// </summary>
        private void OK_Button_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;

            if (this.SaveConfiguration != null)
                this.SaveConfiguration(sender, e);


            this.Close();


        }

        /// <summary>
        /// Raises no save event, but changes already written into config by the handlers stay on
        /// that object.
        /// </summary>
        private void Cancel_Button_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// All four collector handlers only refresh the sort-mark configurator's used parameters.
        /// </summary>
        private void SMParameterCollectorNumberBy_ParametersChanged()
        {
            this.RefreshSMParameters();
        }

        private void SmParameterCollectorGroupBy_ParametersChanged()
        {
            this.RefreshSMParameters();
        }

        private void SmParameterCollectorSubNumberBy_ParametersChanged()
        {
            this.RefreshSMParameters();
        }

        private void SmParameterCollectorSortBy_ParametersChanged()
        {
            this.RefreshSMParameters();
        }

        /// <summary>
        /// The title becomes the localized form name, " - ", and the category, for example "… -
        /// Doors". If that throws, such as when config is null, only the localized name is used.
        /// </summary>
        private void SetMultiLanguage()
        {
            try
            {
                this.Text = Localization.GetString("FormSortMark") + " - " + this.config.CategoryName;
            }
            catch
            {
                this.Text = Localization.GetString("FormSortMark");
            }

            this.LabelCategory.Text = Localization.GetString("FormSortMark_LabelCategory");
            this.LabelParameter.Text = Localization.GetString("FormSortMark_LabelParameter");
            this.LabelElements.Text = Localization.GetString("FormSortMark_LabelElements");
            this.TabPageGrouping.Text = Localization.GetString("FormSortMark_TabPageGrouping");
            this.TabPageNumbering.Text = Localization.GetString("FormSortMark_TabPageNumbering");
            this.TabPageSubNumbering.Text = Localization.GetString("FormSortMark_TabPageSubNumbering");
            this.TabPageSorting.Text = Localization.GetString("FormSortMark_TabPageSorting");
            this.TabPageMarks.Text = Localization.GetString("FormSortMark_TabPageMarks");
            this.TabPageSortMark.Text = Localization.GetString("FormSortMark_TabPageSortMark");
            this.GroupBoxGrouping.Text = Localization.GetString("FormSortMark_GroupBoxGrouping");
            this.GroupBoxNumbering.Text = Localization.GetString("FormSortMark_GroupBoxNumbering");
            this.GroupBoxSubNumbering.Text = Localization.GetString("FormSortMark_GroupBoxSubNumbering");
            this.GroupBoxSorting.Text = Localization.GetString("FormSortMark_GroupBoxSorting");
            this.GroupBoxMarks.Text = Localization.GetString("FormSortMark_GroupBoxMarks");
            this.GroupBoxSortMark.Text = Localization.GetString("FormSortMark_GroupBoxSortMark");
            this.LabelDescGrouping.Text = Localization.GetString("FormSortMark_LabelDescGrouping");
            this.LabelDescNumbering.Text = Localization.GetString("FormSortMark_LabelDescNumbering");
            this.LabelDescSubNumbering.Text = Localization.GetString("FormSortMark_LabelDescSubNumbering");
            this.LabelDescSorting.Text = Localization.GetString("FormSortMark_LabelDescSorting");
            this.LabelDescMarks.Text = Localization.GetString("FormSortMark_LabelDescMarks");
            this.LabelDescSortMark.Text = Localization.GetString("FormSortMark_LabelDescSortMark");
            this.ButtonOK.Text = Localization.GetString("buttonOK");
            this.ButtonCancel.Text = Localization.GetString("buttonCancel");
            this.CheckBoxNonCompact.Text = Localization.GetString("FormSortMark_checkBoxNonCompact");
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.Text = Localization.GetString("FormSortMark_CheckBoxDoNotNumberTheOnlyItemInGroup");
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.Text = Localization.GetString("FormSortMark_CheckBoxDoNotSubNumberTheOnlyItemInGroup");
        }

        /// <summary>
        /// These handlers write into config immediately, with no staging copy.
        /// </summary>
        private void CheckBoxDoNotNumberTheOnlyItemInGroup_CheckedChanged(object sender, EventArgs e)
        {
            this.config.DoNotNumberTheOnlyItemInGroup = this.CheckBoxDoNotNumberTheOnlyItemInGroup.Checked;
        }

        private void CheckBoxDoNotSubNumberTheOnlyItemInGroup_CheckedChanged(object sender, EventArgs e)
        {
            this.config.DoNotSubNumberTheOnlyItemInGroup = this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.Checked;
        }

        private void CheckBoxNonCompact_CheckedChanged(object sender, EventArgs e)
        {
            // Store first, because RefreshNonCompact reads the flag from config, not from the
            // check box.
            this.config.NonCompactSorting = this.CheckBoxNonCompact.Checked;
            this.RefreshNonCompact();
        }

        private void CheckBoxUseProjectUnitRounding_CheckedChanged(object sender, EventArgs e)
        {
            this.config.UseProjectUnitRounding = this.checkBoxUseProjectUnitRounding.Checked;
        }

		/// <summary>
		/// Attached to HelpRequested in InitializeComponent, so F1 on the form reaches it.
		/// </summary>
		public void OpenHelp(object sender,HelpEventArgs hlpevent)
		{
			ConfigAppDomain.ShowHelp();
		}

        private void radioButtonDescending_CheckedChanged(object sender, EventArgs e)
        {
            config.DescendingSort = radioButtonDescending.Checked;
        }

        #region Designer

        private System.ComponentModel.IContainer components;

        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel1;
        internal System.Windows.Forms.Button ButtonOK;
        internal System.Windows.Forms.Button ButtonCancel;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.Button Button7;
        internal System.Windows.Forms.Button Button8;
        internal System.Windows.Forms.Button Button9;
        internal System.Windows.Forms.Button Button10;
        internal System.Windows.Forms.TabControl TabControl1;
        internal System.Windows.Forms.TabPage TabPageGrouping;
        internal System.Windows.Forms.TabPage TabPageNumbering;
        internal System.Windows.Forms.Label LabelDescGrouping;
        internal System.Windows.Forms.TabPage TabPageSubNumbering;
        internal System.Windows.Forms.TabPage TabPageSorting;
        internal System.Windows.Forms.TabPage TabPageMarks;
        internal System.Windows.Forms.TabPage TabPageSortMark;
        internal System.Windows.Forms.GroupBox GroupBoxGrouping;
        internal System.Windows.Forms.GroupBox GroupBoxNumbering;
        internal System.Windows.Forms.Label LabelDescNumbering;
        internal System.Windows.Forms.GroupBox GroupBoxSubNumbering;
        internal System.Windows.Forms.Label LabelDescSubNumbering;
        internal System.Windows.Forms.Label Label8;
        internal MyListBoxCollector MyListBoxCollector1;
        internal System.Windows.Forms.GroupBox GroupBoxSorting;
        internal System.Windows.Forms.Label LabelDescSorting;
        internal System.Windows.Forms.GroupBox GroupBoxMarks;
        internal System.Windows.Forms.Label LabelDescMarks;
        internal System.Windows.Forms.GroupBox GroupBoxSortMark;
        internal System.Windows.Forms.Label LabelDescSortMark;
        internal SMParameterCollector SmParameterCollectorNumberBy;
        internal SMParameterCollector SmParameterCollectorGroupBy;
        internal SMParameterCollector SmParameterCollectorSubNumberBy;
        internal SMParameterCollector SmParameterCollectorSortBy;
        internal SMEnumsConfigurator SmEnumsConfiguratorMarks;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel3;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel5;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel7;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel8;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel9;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel10;
        internal SMMarkConfigurator SmMarkConfiguratorSortMark;
        internal System.Windows.Forms.TableLayoutPanel tlpMain;
        internal System.Windows.Forms.TableLayoutPanel TableLayoutPanel4;
        internal System.Windows.Forms.Label LabelCategory;
        internal System.Windows.Forms.Label LabelElements;
        internal System.Windows.Forms.Label LabelParameter;
        internal System.Windows.Forms.Label LabelSortMarkCategory;
        internal System.Windows.Forms.Label LabelSortMarkParameter;
        internal System.Windows.Forms.Label LabelSortMarkElements;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.CheckBox CheckBoxDoNotSubNumberTheOnlyItemInGroup;
        internal System.Windows.Forms.CheckBox CheckBoxDoNotNumberTheOnlyItemInGroup;
        internal System.Windows.Forms.CheckBox CheckBoxNonCompact;
        internal SMConfigurationControl smConfigurationControl1;
        private System.Windows.Forms.GroupBox groupBoxConfigurations;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelSortType;
        private System.Windows.Forms.RadioButton radioButtonAscending;
        private System.Windows.Forms.RadioButton radioButtonDescending;
        internal System.Windows.Forms.Label labelSortBy;
        internal System.Windows.Forms.CheckBox checkBoxUseProjectUnitRounding;

        /// <summary>
        /// The finally block ensures base.Dispose runs even if disposing the components throws.
        /// </summary>
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Lays out tlpMain in four rows: the configuration group, the category, parameter and
        /// element line, the tab control, and a bottom row. That row holds the non-compact and
        /// rounding boxes, a stretching spacer column, then OK and Cancel. OK is the AcceptButton
        /// and Cancel is the CancelButton. The Load, FormClosed and HelpRequested handlers and the
        /// check box and collector handlers are attached here.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.CheckBoxNonCompact = new System.Windows.Forms.CheckBox();
            this.checkBoxUseProjectUnitRounding = new System.Windows.Forms.CheckBox();
            this.TabControl1 = new System.Windows.Forms.TabControl();
            this.TabPageGrouping = new System.Windows.Forms.TabPage();
            this.GroupBoxGrouping = new System.Windows.Forms.GroupBox();
            this.TableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelDescGrouping = new System.Windows.Forms.Label();
            this.SmParameterCollectorGroupBy = new SMParameterCollector();
            this.TabPageNumbering = new System.Windows.Forms.TabPage();
            this.GroupBoxNumbering = new System.Windows.Forms.GroupBox();
            this.TableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.CheckBoxDoNotNumberTheOnlyItemInGroup = new System.Windows.Forms.CheckBox();
            this.LabelDescNumbering = new System.Windows.Forms.Label();
            this.SmParameterCollectorNumberBy = new SMParameterCollector();
            this.TabPageSubNumbering = new System.Windows.Forms.TabPage();
            this.GroupBoxSubNumbering = new System.Windows.Forms.GroupBox();
            this.TableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelDescSubNumbering = new System.Windows.Forms.Label();
            this.SmParameterCollectorSubNumberBy = new SMParameterCollector();
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup = new System.Windows.Forms.CheckBox();
            this.TabPageSorting = new System.Windows.Forms.TabPage();
            this.GroupBoxSorting = new System.Windows.Forms.GroupBox();
            this.TableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.SmParameterCollectorSortBy = new SMParameterCollector();
            this.tableLayoutPanelSortType = new System.Windows.Forms.TableLayoutPanel();
            this.radioButtonAscending = new System.Windows.Forms.RadioButton();
            this.LabelDescSorting = new System.Windows.Forms.Label();
            this.radioButtonDescending = new System.Windows.Forms.RadioButton();
            this.labelSortBy = new System.Windows.Forms.Label();
            this.TabPageMarks = new System.Windows.Forms.TabPage();
            this.GroupBoxMarks = new System.Windows.Forms.GroupBox();
            this.TableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelDescMarks = new System.Windows.Forms.Label();
            this.SmEnumsConfiguratorMarks = new SMEnumsConfigurator();
            this.TabPageSortMark = new System.Windows.Forms.TabPage();
            this.GroupBoxSortMark = new System.Windows.Forms.GroupBox();
            this.TableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelDescSortMark = new System.Windows.Forms.Label();
            this.SmMarkConfiguratorSortMark = new SMMarkConfigurator();
            this.Label8 = new System.Windows.Forms.Label();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.TableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelCategory = new System.Windows.Forms.Label();
            this.LabelSortMarkCategory = new System.Windows.Forms.Label();
            this.LabelParameter = new System.Windows.Forms.Label();
            this.LabelSortMarkParameter = new System.Windows.Forms.Label();
            this.LabelElements = new System.Windows.Forms.Label();
            this.LabelSortMarkElements = new System.Windows.Forms.Label();
            this.groupBoxConfigurations = new System.Windows.Forms.GroupBox();
            this.smConfigurationControl1 = new SMConfigurationControl();
            this.MyListBoxCollector1 = new MyListBoxCollector();
            this.TableLayoutPanel1.SuspendLayout();
            this.TabControl1.SuspendLayout();
            this.TabPageGrouping.SuspendLayout();
            this.GroupBoxGrouping.SuspendLayout();
            this.TableLayoutPanel7.SuspendLayout();
            this.TabPageNumbering.SuspendLayout();
            this.GroupBoxNumbering.SuspendLayout();
            this.TableLayoutPanel5.SuspendLayout();
            this.TabPageSubNumbering.SuspendLayout();
            this.GroupBoxSubNumbering.SuspendLayout();
            this.TableLayoutPanel3.SuspendLayout();
            this.TabPageSorting.SuspendLayout();
            this.GroupBoxSorting.SuspendLayout();
            this.TableLayoutPanel8.SuspendLayout();
            this.tableLayoutPanelSortType.SuspendLayout();
            this.TabPageMarks.SuspendLayout();
            this.GroupBoxMarks.SuspendLayout();
            this.TableLayoutPanel9.SuspendLayout();
            this.TabPageSortMark.SuspendLayout();
            this.GroupBoxSortMark.SuspendLayout();
            this.TableLayoutPanel10.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.TableLayoutPanel4.SuspendLayout();
            this.groupBoxConfigurations.SuspendLayout();
            this.SuspendLayout();
            // 
            // TableLayoutPanel1
            // 
            this.TableLayoutPanel1.ColumnCount = 5;
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel1.Controls.Add(this.ButtonOK, 3, 0);
            this.TableLayoutPanel1.Controls.Add(this.ButtonCancel, 4, 0);
            this.TableLayoutPanel1.Controls.Add(this.CheckBoxNonCompact, 0, 0);
            this.TableLayoutPanel1.Controls.Add(this.checkBoxUseProjectUnitRounding, 1, 0);
            this.TableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel1.Location = new System.Drawing.Point(0, 344);
            this.TableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            this.TableLayoutPanel1.RowCount = 1;
            this.TableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel1.Size = new System.Drawing.Size(692, 29);
            this.TableLayoutPanel1.TabIndex = 0;
            // 
            // ButtonOK
            // 
            this.ButtonOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ButtonOK.Location = new System.Drawing.Point(549, 3);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(67, 23);
            this.ButtonOK.TabIndex = 0;
            this.ButtonOK.Text = "OK";
            this.ButtonOK.Click += new System.EventHandler(this.OK_Button_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(622, 3);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(67, 23);
            this.ButtonCancel.TabIndex = 1;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.Click += new System.EventHandler(this.Cancel_Button_Click);
            // 
            // CheckBoxNonCompact
            // 
            this.CheckBoxNonCompact.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.CheckBoxNonCompact.AutoSize = true;
            this.CheckBoxNonCompact.Location = new System.Drawing.Point(3, 6);
            this.CheckBoxNonCompact.Name = "CheckBoxNonCompact";
            this.CheckBoxNonCompact.Size = new System.Drawing.Size(295, 17);
            this.CheckBoxNonCompact.TabIndex = 2;
            this.CheckBoxNonCompact.Text = "Enable Non-Compact Numbering (preserve used numbers)";
            this.CheckBoxNonCompact.UseVisualStyleBackColor = true;
            this.CheckBoxNonCompact.CheckedChanged += new System.EventHandler(this.CheckBoxNonCompact_CheckedChanged);
            // 
            // checkBoxUseProjectUnitRounding
            // 
            this.checkBoxUseProjectUnitRounding.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBoxUseProjectUnitRounding.AutoSize = true;
            this.checkBoxUseProjectUnitRounding.Location = new System.Drawing.Point(304, 6);
            this.checkBoxUseProjectUnitRounding.Name = "checkBoxUseProjectUnitRounding";
            this.checkBoxUseProjectUnitRounding.Size = new System.Drawing.Size(152, 17);
            this.checkBoxUseProjectUnitRounding.TabIndex = 2;
            this.checkBoxUseProjectUnitRounding.Text = "Use Project Unit Rounding";
            this.checkBoxUseProjectUnitRounding.UseVisualStyleBackColor = true;
            this.checkBoxUseProjectUnitRounding.CheckedChanged += new System.EventHandler(this.CheckBoxUseProjectUnitRounding_CheckedChanged);
            // 
            // TabControl1
            // 
            this.TabControl1.Controls.Add(this.TabPageGrouping);
            this.TabControl1.Controls.Add(this.TabPageNumbering);
            this.TabControl1.Controls.Add(this.TabPageSubNumbering);
            this.TabControl1.Controls.Add(this.TabPageSorting);
            this.TabControl1.Controls.Add(this.TabPageMarks);
            this.TabControl1.Controls.Add(this.TabPageSortMark);
            this.TabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TabControl1.Location = new System.Drawing.Point(3, 74);
            this.TabControl1.Name = "TabControl1";
            this.TabControl1.SelectedIndex = 0;
            this.TabControl1.Size = new System.Drawing.Size(686, 267);
            this.TabControl1.TabIndex = 25;
            // 
            // TabPageGrouping
            // 
            this.TabPageGrouping.Controls.Add(this.GroupBoxGrouping);
            this.TabPageGrouping.Location = new System.Drawing.Point(4, 22);
            this.TabPageGrouping.Name = "TabPageGrouping";
            this.TabPageGrouping.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageGrouping.Size = new System.Drawing.Size(678, 241);
            this.TabPageGrouping.TabIndex = 0;
            this.TabPageGrouping.Text = "Grouping";
            this.TabPageGrouping.UseVisualStyleBackColor = true;
            // 
            // GroupBoxGrouping
            // 
            this.GroupBoxGrouping.Controls.Add(this.TableLayoutPanel7);
            this.GroupBoxGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupBoxGrouping.Location = new System.Drawing.Point(3, 3);
            this.GroupBoxGrouping.Name = "GroupBoxGrouping";
            this.GroupBoxGrouping.Size = new System.Drawing.Size(672, 235);
            this.GroupBoxGrouping.TabIndex = 3;
            this.GroupBoxGrouping.TabStop = false;
            this.GroupBoxGrouping.Text = "Configure Grouping of elements";
            // 
            // TableLayoutPanel7
            // 
            this.TableLayoutPanel7.ColumnCount = 1;
            this.TableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel7.Controls.Add(this.LabelDescGrouping, 0, 0);
            this.TableLayoutPanel7.Controls.Add(this.SmParameterCollectorGroupBy, 0, 1);
            this.TableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel7.Location = new System.Drawing.Point(3, 16);
            this.TableLayoutPanel7.Name = "TableLayoutPanel7";
            this.TableLayoutPanel7.RowCount = 2;
            this.TableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel7.Size = new System.Drawing.Size(666, 216);
            this.TableLayoutPanel7.TabIndex = 4;
            // 
            // LabelDescGrouping
            // 
            this.LabelDescGrouping.AutoSize = true;
            this.LabelDescGrouping.Location = new System.Drawing.Point(3, 0);
            this.LabelDescGrouping.Name = "LabelDescGrouping";
            this.LabelDescGrouping.Size = new System.Drawing.Size(288, 26);
            this.LabelDescGrouping.TabIndex = 1;
            this.LabelDescGrouping.Text = "Select parameters to group elements and isolate numbering.\r\nDo not select any parameters for global element numbering.";
            // 
            // SmParameterCollectorGroupBy
            // 
            this.SmParameterCollectorGroupBy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SmParameterCollectorGroupBy.Location = new System.Drawing.Point(3, 43);
            this.SmParameterCollectorGroupBy.Name = "SmParameterCollectorGroupBy";
            this.SmParameterCollectorGroupBy.Size = new System.Drawing.Size(660, 170);
            this.SmParameterCollectorGroupBy.Sorted = true;
            this.SmParameterCollectorGroupBy.TabIndex = 3;
            this.SmParameterCollectorGroupBy.ParametersChanged += new SMParameterCollector.ParametersChangedEventHandler(this.SmParameterCollectorGroupBy_ParametersChanged);
            // 
            // TabPageNumbering
            // 
            this.TabPageNumbering.Controls.Add(this.GroupBoxNumbering);
            this.TabPageNumbering.Location = new System.Drawing.Point(4, 22);
            this.TabPageNumbering.Name = "TabPageNumbering";
            this.TabPageNumbering.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageNumbering.Size = new System.Drawing.Size(678, 241);
            this.TabPageNumbering.TabIndex = 1;
            this.TabPageNumbering.Text = "Numbering";
            this.TabPageNumbering.UseVisualStyleBackColor = true;
            // 
            // GroupBoxNumbering
            // 
            this.GroupBoxNumbering.Controls.Add(this.TableLayoutPanel5);
            this.GroupBoxNumbering.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupBoxNumbering.Location = new System.Drawing.Point(3, 3);
            this.GroupBoxNumbering.Name = "GroupBoxNumbering";
            this.GroupBoxNumbering.Size = new System.Drawing.Size(672, 235);
            this.GroupBoxNumbering.TabIndex = 4;
            this.GroupBoxNumbering.TabStop = false;
            this.GroupBoxNumbering.Text = "Configure Numbering";
            // 
            // TableLayoutPanel5
            // 
            this.TableLayoutPanel5.ColumnCount = 1;
            this.TableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel5.Controls.Add(this.CheckBoxDoNotNumberTheOnlyItemInGroup, 0, 2);
            this.TableLayoutPanel5.Controls.Add(this.LabelDescNumbering, 0, 0);
            this.TableLayoutPanel5.Controls.Add(this.SmParameterCollectorNumberBy, 0, 1);
            this.TableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel5.Location = new System.Drawing.Point(3, 16);
            this.TableLayoutPanel5.Name = "TableLayoutPanel5";
            this.TableLayoutPanel5.RowCount = 3;
            this.TableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel5.Size = new System.Drawing.Size(666, 216);
            this.TableLayoutPanel5.TabIndex = 3;
            // 
            // CheckBoxDoNotNumberTheOnlyItemInGroup
            // 
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.AutoSize = true;
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.Location = new System.Drawing.Point(3, 196);
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.Name = "CheckBoxDoNotNumberTheOnlyItemInGroup";
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.Size = new System.Drawing.Size(212, 17);
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.TabIndex = 5;
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.Text = "Do not number if only one item in group";
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.UseVisualStyleBackColor = true;
            this.CheckBoxDoNotNumberTheOnlyItemInGroup.CheckedChanged += new System.EventHandler(this.CheckBoxDoNotNumberTheOnlyItemInGroup_CheckedChanged);
            // 
            // LabelDescNumbering
            // 
            this.LabelDescNumbering.AutoSize = true;
            this.LabelDescNumbering.Location = new System.Drawing.Point(3, 0);
            this.LabelDescNumbering.Name = "LabelDescNumbering";
            this.LabelDescNumbering.Size = new System.Drawing.Size(194, 13);
            this.LabelDescNumbering.TabIndex = 1;
            this.LabelDescNumbering.Text = "Select parameters to use for numbering.";
            // 
            // SmParameterCollectorNumberBy
            // 
            this.SmParameterCollectorNumberBy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SmParameterCollectorNumberBy.Location = new System.Drawing.Point(3, 43);
            this.SmParameterCollectorNumberBy.Name = "SmParameterCollectorNumberBy";
            this.SmParameterCollectorNumberBy.Size = new System.Drawing.Size(660, 147);
            this.SmParameterCollectorNumberBy.Sorted = true;
            this.SmParameterCollectorNumberBy.TabIndex = 2;
            this.SmParameterCollectorNumberBy.ParametersChanged += new SMParameterCollector.ParametersChangedEventHandler(this.SMParameterCollectorNumberBy_ParametersChanged);
            // 
            // TabPageSubNumbering
            // 
            this.TabPageSubNumbering.Controls.Add(this.GroupBoxSubNumbering);
            this.TabPageSubNumbering.Location = new System.Drawing.Point(4, 22);
            this.TabPageSubNumbering.Name = "TabPageSubNumbering";
            this.TabPageSubNumbering.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageSubNumbering.Size = new System.Drawing.Size(678, 241);
            this.TabPageSubNumbering.TabIndex = 2;
            this.TabPageSubNumbering.Text = "SubNumbering";
            this.TabPageSubNumbering.UseVisualStyleBackColor = true;
            // 
            // GroupBoxSubNumbering
            // 
            this.GroupBoxSubNumbering.Controls.Add(this.TableLayoutPanel3);
            this.GroupBoxSubNumbering.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupBoxSubNumbering.Location = new System.Drawing.Point(3, 3);
            this.GroupBoxSubNumbering.Name = "GroupBoxSubNumbering";
            this.GroupBoxSubNumbering.Size = new System.Drawing.Size(672, 235);
            this.GroupBoxSubNumbering.TabIndex = 5;
            this.GroupBoxSubNumbering.TabStop = false;
            this.GroupBoxSubNumbering.Text = "Configure SubNumbering";
            // 
            // TableLayoutPanel3
            // 
            this.TableLayoutPanel3.ColumnCount = 1;
            this.TableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel3.Controls.Add(this.LabelDescSubNumbering, 0, 0);
            this.TableLayoutPanel3.Controls.Add(this.SmParameterCollectorSubNumberBy, 0, 1);
            this.TableLayoutPanel3.Controls.Add(this.CheckBoxDoNotSubNumberTheOnlyItemInGroup, 0, 2);
            this.TableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
            this.TableLayoutPanel3.Name = "TableLayoutPanel3";
            this.TableLayoutPanel3.RowCount = 3;
            this.TableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel3.Size = new System.Drawing.Size(666, 216);
            this.TableLayoutPanel3.TabIndex = 4;
            // 
            // LabelDescSubNumbering
            // 
            this.LabelDescSubNumbering.AutoSize = true;
            this.LabelDescSubNumbering.Location = new System.Drawing.Point(3, 0);
            this.LabelDescSubNumbering.Name = "LabelDescSubNumbering";
            this.LabelDescSubNumbering.Size = new System.Drawing.Size(211, 13);
            this.LabelDescSubNumbering.TabIndex = 1;
            this.LabelDescSubNumbering.Text = "Select parameters to use for subnumbering.";
            // 
            // SmParameterCollectorSubNumberBy
            // 
            this.SmParameterCollectorSubNumberBy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SmParameterCollectorSubNumberBy.Location = new System.Drawing.Point(3, 43);
            this.SmParameterCollectorSubNumberBy.Name = "SmParameterCollectorSubNumberBy";
            this.SmParameterCollectorSubNumberBy.Size = new System.Drawing.Size(660, 147);
            this.SmParameterCollectorSubNumberBy.Sorted = true;
            this.SmParameterCollectorSubNumberBy.TabIndex = 3;
            this.SmParameterCollectorSubNumberBy.ParametersChanged += new SMParameterCollector.ParametersChangedEventHandler(this.SmParameterCollectorSubNumberBy_ParametersChanged);
            // 
            // CheckBoxDoNotSubNumberTheOnlyItemInGroup
            // 
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.AutoSize = true;
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.Location = new System.Drawing.Point(3, 196);
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.Name = "CheckBoxDoNotSubNumberTheOnlyItemInGroup";
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.Size = new System.Drawing.Size(231, 17);
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.TabIndex = 4;
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.Text = "Do not subnumber if only one item in group";
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.UseVisualStyleBackColor = true;
            this.CheckBoxDoNotSubNumberTheOnlyItemInGroup.CheckedChanged += new System.EventHandler(this.CheckBoxDoNotSubNumberTheOnlyItemInGroup_CheckedChanged);
            // 
            // TabPageSorting
            // 
            this.TabPageSorting.Controls.Add(this.GroupBoxSorting);
            this.TabPageSorting.Location = new System.Drawing.Point(4, 22);
            this.TabPageSorting.Name = "TabPageSorting";
            this.TabPageSorting.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageSorting.Size = new System.Drawing.Size(678, 241);
            this.TabPageSorting.TabIndex = 3;
            this.TabPageSorting.Text = "Sorting";
            this.TabPageSorting.UseVisualStyleBackColor = true;
            // 
            // GroupBoxSorting
            // 
            this.GroupBoxSorting.Controls.Add(this.TableLayoutPanel8);
            this.GroupBoxSorting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupBoxSorting.Location = new System.Drawing.Point(3, 3);
            this.GroupBoxSorting.Name = "GroupBoxSorting";
            this.GroupBoxSorting.Size = new System.Drawing.Size(672, 235);
            this.GroupBoxSorting.TabIndex = 6;
            this.GroupBoxSorting.TabStop = false;
            this.GroupBoxSorting.Text = "Configure Sorting";
            // 
            // TableLayoutPanel8
            // 
            this.TableLayoutPanel8.ColumnCount = 1;
            this.TableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel8.Controls.Add(this.SmParameterCollectorSortBy, 0, 1);
            this.TableLayoutPanel8.Controls.Add(this.tableLayoutPanelSortType, 0, 0);
            this.TableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel8.Location = new System.Drawing.Point(3, 16);
            this.TableLayoutPanel8.Name = "TableLayoutPanel8";
            this.TableLayoutPanel8.RowCount = 2;
            this.TableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TableLayoutPanel8.Size = new System.Drawing.Size(666, 216);
            this.TableLayoutPanel8.TabIndex = 4;
            // 
            // SmParameterCollectorSortBy
            // 
            this.SmParameterCollectorSortBy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SmParameterCollectorSortBy.Location = new System.Drawing.Point(3, 43);
            this.SmParameterCollectorSortBy.Name = "SmParameterCollectorSortBy";
            this.SmParameterCollectorSortBy.Size = new System.Drawing.Size(660, 170);
            this.SmParameterCollectorSortBy.TabIndex = 3;
            this.SmParameterCollectorSortBy.ParametersChanged += new SMParameterCollector.ParametersChangedEventHandler(this.SmParameterCollectorSortBy_ParametersChanged);
            // 
            // tableLayoutPanelSortType
            // 
            this.tableLayoutPanelSortType.AutoSize = true;
            this.tableLayoutPanelSortType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanelSortType.ColumnCount = 4;
            this.tableLayoutPanelSortType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelSortType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelSortType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelSortType.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanelSortType.Controls.Add(this.radioButtonAscending, 2, 0);
            this.tableLayoutPanelSortType.Controls.Add(this.LabelDescSorting, 0, 0);
            this.tableLayoutPanelSortType.Controls.Add(this.radioButtonDescending, 3, 0);
            this.tableLayoutPanelSortType.Controls.Add(this.labelSortBy, 1, 0);
            this.tableLayoutPanelSortType.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelSortType.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelSortType.Name = "tableLayoutPanelSortType";
            this.tableLayoutPanelSortType.RowCount = 1;
            this.tableLayoutPanelSortType.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelSortType.Size = new System.Drawing.Size(509, 17);
            this.tableLayoutPanelSortType.TabIndex = 4;
            // 
            // radioButtonAscending
            // 
            this.radioButtonAscending.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonAscending.AutoSize = true;
            this.radioButtonAscending.Checked = true;
            this.radioButtonAscending.Location = new System.Drawing.Point(352, 0);
            this.radioButtonAscending.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonAscending.Name = "radioButtonAscending";
            this.radioButtonAscending.Size = new System.Drawing.Size(75, 17);
            this.radioButtonAscending.TabIndex = 0;
            this.radioButtonAscending.TabStop = true;
            this.radioButtonAscending.Text = "Ascending";
            this.radioButtonAscending.UseVisualStyleBackColor = true;
            // 
            // LabelDescSorting
            // 
            this.LabelDescSorting.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LabelDescSorting.AutoSize = true;
            this.LabelDescSorting.Location = new System.Drawing.Point(0, 2);
            this.LabelDescSorting.Margin = new System.Windows.Forms.Padding(0);
            this.LabelDescSorting.Name = "LabelDescSorting";
            this.LabelDescSorting.Size = new System.Drawing.Size(306, 13);
            this.LabelDescSorting.TabIndex = 1;
            this.LabelDescSorting.Text = "Select parameters to use for sorting elements before numbering.";
            this.LabelDescSorting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radioButtonDescending
            // 
            this.radioButtonDescending.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radioButtonDescending.AutoSize = true;
            this.radioButtonDescending.Location = new System.Drawing.Point(427, 0);
            this.radioButtonDescending.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonDescending.Name = "radioButtonDescending";
            this.radioButtonDescending.Size = new System.Drawing.Size(82, 17);
            this.radioButtonDescending.TabIndex = 1;
            this.radioButtonDescending.Text = "Descending";
            this.radioButtonDescending.UseVisualStyleBackColor = true;
            this.radioButtonDescending.CheckedChanged += new System.EventHandler(this.radioButtonDescending_CheckedChanged);
            // 
            // labelSortBy
            // 
            this.labelSortBy.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelSortBy.AutoSize = true;
            this.labelSortBy.Location = new System.Drawing.Point(306, 2);
            this.labelSortBy.Margin = new System.Windows.Forms.Padding(0);
            this.labelSortBy.Name = "labelSortBy";
            this.labelSortBy.Size = new System.Drawing.Size(46, 13);
            this.labelSortBy.TabIndex = 1;
            this.labelSortBy.Text = Localization.GetString("labelSortBy");
            this.labelSortBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TabPageMarks
            // 
            this.TabPageMarks.Controls.Add(this.GroupBoxMarks);
            this.TabPageMarks.Location = new System.Drawing.Point(4, 22);
            this.TabPageMarks.Name = "TabPageMarks";
            this.TabPageMarks.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageMarks.Size = new System.Drawing.Size(678, 241);
            this.TabPageMarks.TabIndex = 4;
            this.TabPageMarks.Text = "Marks";
            this.TabPageMarks.UseVisualStyleBackColor = true;
            // 
            // GroupBoxMarks
            // 
            this.GroupBoxMarks.Controls.Add(this.TableLayoutPanel9);
            this.GroupBoxMarks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupBoxMarks.Location = new System.Drawing.Point(3, 3);
            this.GroupBoxMarks.Name = "GroupBoxMarks";
            this.GroupBoxMarks.Size = new System.Drawing.Size(672, 235);
            this.GroupBoxMarks.TabIndex = 7;
            this.GroupBoxMarks.TabStop = false;
            this.GroupBoxMarks.Text = "Configure Marks";
            // 
            // TableLayoutPanel9
            // 
            this.TableLayoutPanel9.ColumnCount = 1;
            this.TableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel9.Controls.Add(this.LabelDescMarks, 0, 0);
            this.TableLayoutPanel9.Controls.Add(this.SmEnumsConfiguratorMarks, 0, 1);
            this.TableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel9.Location = new System.Drawing.Point(3, 16);
            this.TableLayoutPanel9.Name = "TableLayoutPanel9";
            this.TableLayoutPanel9.RowCount = 2;
            this.TableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel9.Size = new System.Drawing.Size(666, 216);
            this.TableLayoutPanel9.TabIndex = 3;
            // 
            // LabelDescMarks
            // 
            this.LabelDescMarks.AutoSize = true;
            this.LabelDescMarks.Location = new System.Drawing.Point(3, 0);
            this.LabelDescMarks.Name = "LabelDescMarks";
            this.LabelDescMarks.Size = new System.Drawing.Size(237, 13);
            this.LabelDescMarks.TabIndex = 1;
            this.LabelDescMarks.Text = "Fill marks to be used for configurable parameters.";
            // 
            // SmEnumsConfiguratorMarks
            // 
            this.SmEnumsConfiguratorMarks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SmEnumsConfiguratorMarks.Location = new System.Drawing.Point(3, 43);
            this.SmEnumsConfiguratorMarks.Name = "SmEnumsConfiguratorMarks";
            this.SmEnumsConfiguratorMarks.NonCompactNumbering = false;
            this.SmEnumsConfiguratorMarks.Size = new System.Drawing.Size(660, 170);
            this.SmEnumsConfiguratorMarks.TabIndex = 2;
            // 
            // TabPageSortMark
            // 
            this.TabPageSortMark.Controls.Add(this.GroupBoxSortMark);
            this.TabPageSortMark.Location = new System.Drawing.Point(4, 22);
            this.TabPageSortMark.Name = "TabPageSortMark";
            this.TabPageSortMark.Padding = new System.Windows.Forms.Padding(3);
            this.TabPageSortMark.Size = new System.Drawing.Size(678, 241);
            this.TabPageSortMark.TabIndex = 5;
            this.TabPageSortMark.Text = "Sort Mark";
            this.TabPageSortMark.UseVisualStyleBackColor = true;
            // 
            // GroupBoxSortMark
            // 
            this.GroupBoxSortMark.Controls.Add(this.TableLayoutPanel10);
            this.GroupBoxSortMark.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GroupBoxSortMark.Location = new System.Drawing.Point(3, 3);
            this.GroupBoxSortMark.Name = "GroupBoxSortMark";
            this.GroupBoxSortMark.Size = new System.Drawing.Size(672, 235);
            this.GroupBoxSortMark.TabIndex = 8;
            this.GroupBoxSortMark.TabStop = false;
            this.GroupBoxSortMark.Text = "Configure Sort Mark";
            // 
            // TableLayoutPanel10
            // 
            this.TableLayoutPanel10.ColumnCount = 1;
            this.TableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel10.Controls.Add(this.LabelDescSortMark, 0, 0);
            this.TableLayoutPanel10.Controls.Add(this.SmMarkConfiguratorSortMark, 0, 1);
            this.TableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TableLayoutPanel10.Location = new System.Drawing.Point(3, 16);
            this.TableLayoutPanel10.Name = "TableLayoutPanel10";
            this.TableLayoutPanel10.RowCount = 2;
            this.TableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TableLayoutPanel10.Size = new System.Drawing.Size(666, 216);
            this.TableLayoutPanel10.TabIndex = 22;
            // 
            // LabelDescSortMark
            // 
            this.LabelDescSortMark.AutoSize = true;
            this.LabelDescSortMark.Location = new System.Drawing.Point(3, 0);
            this.LabelDescSortMark.Name = "LabelDescSortMark";
            this.LabelDescSortMark.Size = new System.Drawing.Size(111, 13);
            this.LabelDescSortMark.TabIndex = 1;
            this.LabelDescSortMark.Text = "Build Sort Mark value.";
            // 
            // SmMarkConfiguratorSortMark
            // 
            this.SmMarkConfiguratorSortMark.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SmMarkConfiguratorSortMark.Location = new System.Drawing.Point(3, 43);
            this.SmMarkConfiguratorSortMark.Name = "SmMarkConfiguratorSortMark";
            this.SmMarkConfiguratorSortMark.Size = new System.Drawing.Size(660, 170);
            this.SmMarkConfiguratorSortMark.TabIndex = 2;
            // 
            // Label8
            // 
            this.Label8.AutoSize = true;
            this.Label8.Location = new System.Drawing.Point(6, 16);
            this.Label8.Name = "Label8";
            this.Label8.Size = new System.Drawing.Size(194, 13);
            this.Label8.TabIndex = 1;
            this.Label8.Text = "Select parameters to use for numbering.";
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 1;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.TableLayoutPanel1, 0, 3);
            this.tlpMain.Controls.Add(this.TabControl1, 0, 2);
            this.tlpMain.Controls.Add(this.Panel1, 0, 1);
            this.tlpMain.Controls.Add(this.groupBoxConfigurations, 0, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 4;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(692, 373);
            this.tlpMain.TabIndex = 26;
            // 
            // Panel1
            // 
            this.Panel1.AutoSize = true;
            this.Panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Panel1.Controls.Add(this.TableLayoutPanel4);
            this.Panel1.Location = new System.Drawing.Point(3, 52);
            this.Panel1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(653, 19);
            this.Panel1.TabIndex = 26;
            // 
            // TableLayoutPanel4
            // 
            this.TableLayoutPanel4.AutoSize = true;
            this.TableLayoutPanel4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TableLayoutPanel4.ColumnCount = 8;
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.TableLayoutPanel4.Controls.Add(this.LabelCategory, 0, 0);
            this.TableLayoutPanel4.Controls.Add(this.LabelSortMarkCategory, 1, 0);
            this.TableLayoutPanel4.Controls.Add(this.LabelParameter, 3, 0);
            this.TableLayoutPanel4.Controls.Add(this.LabelSortMarkParameter, 4, 0);
            this.TableLayoutPanel4.Controls.Add(this.LabelElements, 6, 0);
            this.TableLayoutPanel4.Controls.Add(this.LabelSortMarkElements, 7, 0);
            this.TableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.TableLayoutPanel4.Name = "TableLayoutPanel4";
            this.TableLayoutPanel4.RowCount = 1;
            this.TableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.TableLayoutPanel4.Size = new System.Drawing.Size(647, 13);
            this.TableLayoutPanel4.TabIndex = 0;
            // 
            // LabelCategory
            // 
            this.LabelCategory.AutoSize = true;
            this.LabelCategory.Location = new System.Drawing.Point(3, 0);
            this.LabelCategory.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.LabelCategory.Name = "LabelCategory";
            this.LabelCategory.Size = new System.Drawing.Size(52, 13);
            this.LabelCategory.TabIndex = 1;
            this.LabelCategory.Text = "Category:";
            // 
            // LabelSortMarkCategory
            // 
            this.LabelSortMarkCategory.AutoSize = true;
            this.LabelSortMarkCategory.Location = new System.Drawing.Point(55, 0);
            this.LabelSortMarkCategory.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.LabelSortMarkCategory.Name = "LabelSortMarkCategory";
            this.LabelSortMarkCategory.Size = new System.Drawing.Size(118, 13);
            this.LabelSortMarkCategory.TabIndex = 3;
            this.LabelSortMarkCategory.Text = "LabelSortMarkCategory";
            // 
            // LabelParameter
            // 
            this.LabelParameter.AutoSize = true;
            this.LabelParameter.Location = new System.Drawing.Point(199, 0);
            this.LabelParameter.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.LabelParameter.Name = "LabelParameter";
            this.LabelParameter.Size = new System.Drawing.Size(97, 13);
            this.LabelParameter.TabIndex = 2;
            this.LabelParameter.Text = "Write to parameter:";
            // 
            // LabelSortMarkParameter
            // 
            this.LabelSortMarkParameter.AutoSize = true;
            this.LabelSortMarkParameter.Location = new System.Drawing.Point(296, 0);
            this.LabelSortMarkParameter.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.LabelSortMarkParameter.Name = "LabelSortMarkParameter";
            this.LabelSortMarkParameter.Size = new System.Drawing.Size(124, 13);
            this.LabelSortMarkParameter.TabIndex = 4;
            this.LabelSortMarkParameter.Text = "LabelSortMarkParameter";
            // 
            // LabelElements
            // 
            this.LabelElements.AutoSize = true;
            this.LabelElements.Location = new System.Drawing.Point(446, 0);
            this.LabelElements.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.LabelElements.Name = "LabelElements";
            this.LabelElements.Size = new System.Drawing.Size(79, 13);
            this.LabelElements.TabIndex = 0;
            this.LabelElements.Text = "Mark elements:";
            // 
            // LabelSortMarkElements
            // 
            this.LabelSortMarkElements.AutoSize = true;
            this.LabelSortMarkElements.Location = new System.Drawing.Point(525, 0);
            this.LabelSortMarkElements.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.LabelSortMarkElements.Name = "LabelSortMarkElements";
            this.LabelSortMarkElements.Size = new System.Drawing.Size(119, 13);
            this.LabelSortMarkElements.TabIndex = 5;
            this.LabelSortMarkElements.Text = "LabelSortMarkElements";
            // 
            // groupBoxConfigurations
            // 
            this.groupBoxConfigurations.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBoxConfigurations.Controls.Add(this.smConfigurationControl1);
            this.groupBoxConfigurations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxConfigurations.Location = new System.Drawing.Point(3, 3);
            this.groupBoxConfigurations.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.groupBoxConfigurations.Name = "groupBoxConfigurations";
            this.groupBoxConfigurations.Size = new System.Drawing.Size(686, 46);
            this.groupBoxConfigurations.TabIndex = 28;
            this.groupBoxConfigurations.TabStop = false;
            this.groupBoxConfigurations.Text = "Configurations";
            // 
            // smConfigurationControl1
            // 
            this.smConfigurationControl1.AutoSize = true;
            this.smConfigurationControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.smConfigurationControl1.Location = new System.Drawing.Point(7, 13);
            this.smConfigurationControl1.Margin = new System.Windows.Forms.Padding(0);
            this.smConfigurationControl1.Name = "smConfigurationControl1";
            this.smConfigurationControl1.Size = new System.Drawing.Size(616, 27);
            this.smConfigurationControl1.TabIndex = 27;
            // 
            // MyListBoxCollector1
            // 
            this.MyListBoxCollector1.Location = new System.Drawing.Point(6, 70);
            this.MyListBoxCollector1.Name = "MyListBoxCollector1";
            this.MyListBoxCollector1.Size = new System.Drawing.Size(618, 258);
            this.MyListBoxCollector1.TabIndex = 2;
            // 
            // FormSortMark
            // 
            this.AcceptButton = this.ButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ButtonCancel;
            this.ClientSize = new System.Drawing.Size(692, 373);
            this.Controls.Add(this.tlpMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSortMark";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sort and Mark Elements";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSortAndMark_FormClosed);
            this.Load += new System.EventHandler(this.FormSortAndMark_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OpenHelp);
            this.TableLayoutPanel1.ResumeLayout(false);
            this.TableLayoutPanel1.PerformLayout();
            this.TabControl1.ResumeLayout(false);
            this.TabPageGrouping.ResumeLayout(false);
            this.GroupBoxGrouping.ResumeLayout(false);
            this.TableLayoutPanel7.ResumeLayout(false);
            this.TableLayoutPanel7.PerformLayout();
            this.TabPageNumbering.ResumeLayout(false);
            this.GroupBoxNumbering.ResumeLayout(false);
            this.TableLayoutPanel5.ResumeLayout(false);
            this.TableLayoutPanel5.PerformLayout();
            this.TabPageSubNumbering.ResumeLayout(false);
            this.GroupBoxSubNumbering.ResumeLayout(false);
            this.TableLayoutPanel3.ResumeLayout(false);
            this.TableLayoutPanel3.PerformLayout();
            this.TabPageSorting.ResumeLayout(false);
            this.GroupBoxSorting.ResumeLayout(false);
            this.TableLayoutPanel8.ResumeLayout(false);
            this.TableLayoutPanel8.PerformLayout();
            this.tableLayoutPanelSortType.ResumeLayout(false);
            this.tableLayoutPanelSortType.PerformLayout();
            this.TabPageMarks.ResumeLayout(false);
            this.GroupBoxMarks.ResumeLayout(false);
            this.TableLayoutPanel9.ResumeLayout(false);
            this.TableLayoutPanel9.PerformLayout();
            this.TabPageSortMark.ResumeLayout(false);
            this.GroupBoxSortMark.ResumeLayout(false);
            this.TableLayoutPanel10.ResumeLayout(false);
            this.TableLayoutPanel10.PerformLayout();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.TableLayoutPanel4.ResumeLayout(false);
            this.TableLayoutPanel4.PerformLayout();
            this.groupBoxConfigurations.ResumeLayout(false);
            this.groupBoxConfigurations.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
