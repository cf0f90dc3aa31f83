/*
 * Manages named column configurations of the element browser, one set per category, through a bar
 * of a list and four buttons built in the browser's top panel. Saving copies the browser's working
 * parameter and grouping files into an sp_ and sg_ pair in the category's folder, after first
 * writing the configuration's name into the working grouping file. Choosing a list entry copies a
 * pair back over the working files, or writes the library's defaults, and then reloads the
 * browser. IsLoaded is lowered whenever the list is rebound, so a selection change made by code
 * opens nothing. When a SortFilterController is set, it saves, renames and deletes the sort and
 * filter kept beside each pair, and reapplies them after a reload.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using GalleTor.DebugUtilities;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls
{
    /// <summary>
    /// The element browser's named configurations: a bar in its top panel with the list of the saved ones
    /// (and the library's defaults of the category) and Save As, Save, Rename and Delete. A configuration is
    /// the pair of the browser's working files, kept as &lt;folder&gt;/&lt;category&gt;/sp_&lt;name&gt;.xml and
    /// sg_&lt;name&gt;.xml, with its sort and filter kept by the SortFilterController under &lt;name&gt;.xml.
    /// </summary>
    public class Modless_MulticonfigurationController
    {
        /// <summary>
        /// Relative to ApplicationData's folder; each category gets its own subfolder.
        /// </summary>
        protected string _multiConfigurationFolder;
        protected string panelTableLayoutControlName = "tlpPanel";
        /// <summary>While false, a change of the list's selection opens nothing.</summary>
        public bool IsLoaded;
        /// <summary>
        /// Optional; every use checks it for null, so without it a configuration carries only
        /// columns and grouping.
        /// </summary>
        public SortFilterController2 SortFilterController;
        protected ElementBrowserModify2 _elementBrowser;

        public ComboBox _comboBoxSavedConfiguration;
        protected TableLayoutPanel _tableLayoutPanelConfigurationControls;
        protected Button _buttonSaveAs;
        protected Button _buttonSave;
        protected Button _buttonRename;
        protected Button _buttonDelete;

        public Modless_MulticonfigurationController(string ConfigurationFolder)
        {
            _multiConfigurationFolder = ConfigurationFolder;
        }

        /// <summary>
        /// null when the browser's controler is of another type; the default configuration and the
        /// working file names come from it.
        /// </summary>
        private ElementInfoControlerModify2 Controler => _elementBrowser.controler as ElementInfoControlerModify2;

        /// <summary>The category folder's name; null unless the browser shows exactly one category.</summary>
        private string CategoryName
        {
            get
            {
                var names = _elementBrowser.GetSelectedCategoriesNames();
                // Several categories or none give null, which disables the bar and leaves only the
                // placeholder in the list.
                return names.Count == 1 ? names[0] : null;
            }
        }

        public virtual void InitController(ref ElementBrowserModify2 elementBrowser)
        {
            _elementBrowser = elementBrowser;
            _elementBrowser.FormMultiConfigurationController = this;
            // The browser's SetRowFilterEvent is handled by the sort and filter controller.
            if (SortFilterController != null)
                _elementBrowser.bidBrowser.SetRowFilterEvent += SortFilterController.SetRowFilter;
            RefreshControls();
        }

        /// <summary>Puts the configuration bar into the browser's top panel and fills its list.</summary>
        public virtual void RefreshControls()
        {
            TableLayoutPanel topControls = GuiControlUtils.GetControlByName(_elementBrowser, "tableLayoutPanelTopControls") as TableLayoutPanel;
            // Without the top panel no control is built and the control fields stay null.
            if (topControls == null)
                return;
            _comboBoxSavedConfiguration = new ComboBox { Name = "comboBoxSavedConfiguration", DropDownStyle = ComboBoxStyle.DropDownList, Width = 250, Anchor = AnchorStyles.Left };
            _comboBoxSavedConfiguration.SelectedIndexChanged += comboBoxSavedConfiguration_SelectedIndexChanged;
            _buttonSaveAs = NewButton("_buttonSaveAs", "globalCaptionSaveAs", (s, e) => SaveFileAs());
            _buttonSave = NewButton("_buttonSave", "globalCaptionSave", (s, e) => SaveClick());
            _buttonRename = NewButton("_buttonRename", "globalCaptionRename", (s, e) => RenameClick());
            _buttonDelete = NewButton("_buttonDelete", "globalCaptionDelete", (s, e) => DeleteClick());

            _tableLayoutPanelConfigurationControls = new TableLayoutPanel { Name = panelTableLayoutControlName, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, ColumnCount = 5, RowCount = 1, Margin = new Padding(0) };
            _tableLayoutPanelConfigurationControls.Controls.Add(_comboBoxSavedConfiguration, 0, 0);
            _tableLayoutPanelConfigurationControls.Controls.Add(_buttonSaveAs, 1, 0);
            _tableLayoutPanelConfigurationControls.Controls.Add(_buttonSave, 2, 0);
            _tableLayoutPanelConfigurationControls.Controls.Add(_buttonRename, 3, 0);
            _tableLayoutPanelConfigurationControls.Controls.Add(_buttonDelete, 4, 0);
            // The bar goes into the last column of the top panel's first row.
            topControls.Controls.Add(_tableLayoutPanelConfigurationControls, topControls.ColumnCount - 1, 0);

            // IsLoaded stays false while the list is filled and its first selection is set, so
            // building the bar never copies over the working files.
            IsLoaded = false;
            SetSavedConfiguration();
            SetConfigurationControls();
            IsLoaded = true;
        }

        private static Button NewButton(string name, string captionKey, EventHandler click)
        {
            Button button = new Button { Name = name, Text = Localization.GetString(captionKey), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Anchor = AnchorStyles.Left };
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Fills the list: a placeholder, the library's defaults of the category, then the saved configurations,
        /// and selects the one named in the working grouping file.
        /// </summary>
        public void SetSavedConfiguration()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FullPath");
            dt.Columns.Add("Files");
            dt.Columns.Add("Value");
            dt.Columns.Add("IsDefault", typeof(bool));
            // The placeholder has no Value, so SelectedName is null for it and choosing it reloads
            // nothing.
            dt.Rows.Add(null, Localization.GetString("globalCaptionPleaseSelectGroupOfParameters"), null, false);
            if (CategoryName != null)
            {
                if (Controler != null && Controler.DefaultConfiguration != null)
                    Controler.DefaultConfiguration.AddDefaultConfigurations(ref dt);
                string folder = Path.Combine(ApplicationData.Folder, _multiConfigurationFolder, CategoryName);
                if (Directory.Exists(folder))
                {
                    // Only sp_ files are listed, and the sg_ partner is derived from the same
                    // name; Substring(3) strips the prefix, so "sp_Walls A.xml" gives "Walls A" as
                    // both text and value.
                    foreach (string file in Directory.GetFiles(folder, "sp_*.xml").OrderBy(f => f))
                    {
                        string name = Path.GetFileNameWithoutExtension(file).Substring(3);
                        dt.Rows.Add(file, name, name, false);
                    }
                }
            }
            // The caller's IsLoaded is restored afterwards, so this works both while the bar is
            // being built and after it is loaded.
            bool isLoaded = IsLoaded;
            IsLoaded = false;
            // Unbinding first lets the display and value members be set before the new table is
            // bound.
            _comboBoxSavedConfiguration.DataSource = null;
            _comboBoxSavedConfiguration.DisplayMember = "Files";
            _comboBoxSavedConfiguration.ValueMember = "Value";
            _comboBoxSavedConfiguration.DataSource = dt;
            SelectWorkingConfiguration();
            IsLoaded = isLoaded;
        }

        private void SelectWorkingConfiguration()
        {
            // The working grouping file records which configuration produced it; that name is
            // looked up among the list's display texts, and a missing file, an empty name or a
            // name no longer listed selects the placeholder.
            ElementFilterSelected working = Controler == null ? null : ApplicationData.DeserializeXml(typeof(ElementFilterSelected), Controler.groupingFileName) as ElementFilterSelected;
            int index = working == null || string.IsNullOrEmpty(working.ConfigurationName) ? -1 : _comboBoxSavedConfiguration.FindStringExact(working.ConfigurationName);
            _comboBoxSavedConfiguration.SelectedIndex = index < 0 ? 0 : index;
        }

        private DataRowView SelectedRow => _comboBoxSavedConfiguration.SelectedItem as DataRowView;

        /// <summary>The saved configuration's name; null for the placeholder and the library's defaults.</summary>
        private string SelectedName => SelectedRow == null || SelectedRow["Value"] is DBNull ? null : SelectedRow["Value"].ToString();

        /// <summary>Save, Rename and Delete are for a saved configuration; the bar is for one category only.</summary>
        public void SetConfigurationControls()
        {
            _tableLayoutPanelConfigurationControls.Enabled = CategoryName != null;
            _buttonSave.Enabled = _buttonRename.Enabled = _buttonDelete.Enabled = SelectedName != null;
        }

        private void GetFiles(string configurationName, out string spFile, out string sgFile)
        {
            // Callers reach this only with a category: SaveFileAs checks it, and the others need a
            // saved entry, which the list holds only when there is one category.
            string folder = Path.Combine(_multiConfigurationFolder, CategoryName);
            spFile = ApplicationData.GetFileName(Path.Combine(folder, "sp_" + configurationName + ".xml"), ApplicationData.FileExistsAction.None);
            sgFile = ApplicationData.GetFileName(Path.Combine(folder, "sg_" + configurationName + ".xml"), ApplicationData.FileExistsAction.None);
        }

        /// <summary>Copies the working files, named in the grouping file, to the configuration's pair, with the sort and filter.</summary>
        private void SaveWorkingFiles(string configurationName)
        {
            string spFile, sgFile;
            GetFiles(configurationName, out spFile, out sgFile);
            string grouping = ApplicationData.GetFileName(Controler.groupingFileName, ApplicationData.FileExistsAction.None);
            // The name goes into the working grouping file before the copy, so both the sg_ copy
            // and the working file name the configuration and the list can reselect it.
            ElementFilterSelected.SetConfigurationName(grouping, configurationName);
            InputOutputUtilities.CopyFile(ApplicationData.GetFileName(Controler.selectedParametersFileName, ApplicationData.FileExistsAction.None), spFile);
            InputOutputUtilities.CopyFile(grouping, sgFile);
            if (SortFilterController != null)
            {
                SortFilterController.Serialize(CategoryName, configurationName + ".xml", _elementBrowser.bidBrowser);
                // Cleared so that SetSortFilter applies this saved sort and filter again instead
                // of skipping it.
                SortFilterController.FromSelection = false;
            }
        }

        private string AskName(string caption)
        {
            FormGetValue form = new FormGetValue(caption, typeof(string), Localization.GetString("messageEnterConfigurationName"));
            // The selected saved name is the default text, so Rename starts as an edit of it.
            if (SelectedName != null)
                form.SetDefaultValueString(SelectedName);
            return form.ShowDialog() == DialogResult.OK ? form.ReturnValue : null;
        }

        /// <summary>Saves the working files under a new name; a name in use is refused.</summary>
        public virtual void SaveFileAs()
        {
            string configurationName = AskName(_buttonSaveAs.Text);
            if (string.IsNullOrEmpty(configurationName) || CategoryName == null)
                return;
            string spFile, sgFile;
            GetFiles(configurationName, out spFile, out sgFile);
            // Only the sp_ file is checked, since the list is built from sp_ files.
            if (File.Exists(spFile))
            {
                MessageBoxUtilities.ShowText(string.Format(Localization.GetString("messageConfiguration001"), configurationName), MessageBoxIcon.Exclamation);
                return;
            }
            SaveWorkingFiles(configurationName);
            // Rebuilding the list selects the new name, which the working grouping file now
            // carries, without reopening it because IsLoaded is lowered during the rebind.
            SetSavedConfiguration();
            SetConfigurationControls();
        }

        /// <summary>Overwrites the selected configuration with the working files; with none selected, Save As.</summary>
        public virtual void SaveClick()
        {
            if (SelectedName == null)
            {
                SaveFileAs();
                return;
            }
            // No list rebuild is needed, since the name and its entry stay the same.
            SaveWorkingFiles(SelectedName);
        }

        /// <summary>Saves the selected configuration under a new name and deletes its old files; a name in use is refused.</summary>
        public virtual void RenameClick()
        {
            string oldName = SelectedName;
            if (oldName == null)
                return;
            string configurationName = AskName(_buttonRename.Text);
            // An empty or unchanged name renames nothing.
            if (string.IsNullOrEmpty(configurationName) || configurationName == oldName)
                return;
            string spFile, sgFile;
            GetFiles(configurationName, out spFile, out sgFile);
            // A change of letter case only, such as "walls" to "Walls", skips the exists check,
            // because on a case-insensitive file system the file found would be the old pair
            // itself.
            if (!string.Equals(configurationName, oldName, StringComparison.OrdinalIgnoreCase) && File.Exists(spFile))
            {
                MessageBoxUtilities.ShowText(string.Format(Localization.GetString("messageConfiguration001"), configurationName), MessageBoxIcon.Exclamation);
                return;
            }
            // The old pair is deleted before the new one is written, so a case-only rename doesn't
            // delete the files it has just written.
            GetFiles(oldName, out spFile, out sgFile);
            InputOutputUtilities.DeleteFile(spFile);
            InputOutputUtilities.DeleteFile(sgFile);
            if (SortFilterController != null)
                SortFilterController.Rename(CategoryName, oldName, configurationName);
            string grouping = ApplicationData.GetFileName(Controler.groupingFileName, ApplicationData.FileExistsAction.None);
            ElementFilterSelected.SetConfigurationName(grouping, configurationName);
            // The new pair is copied from the working files, not from the old pair, so any unsaved
            // changes in the browser go into it.
            GetFiles(configurationName, out spFile, out sgFile);
            InputOutputUtilities.CopyFile(ApplicationData.GetFileName(Controler.selectedParametersFileName, ApplicationData.FileExistsAction.None), spFile);
            InputOutputUtilities.CopyFile(grouping, sgFile);
            SetSavedConfiguration();
            SetConfigurationControls();
        }

        /// <summary>Deletes the selected configuration's files and its sort and filter; the working files stay.</summary>
        public virtual void DeleteClick()
        {
            string name = SelectedName;
            if (name == null)
                return;
            string spFile, sgFile;
            GetFiles(name, out spFile, out sgFile);
            InputOutputUtilities.DeleteFile(spFile);
            InputOutputUtilities.DeleteFile(sgFile);
            if (SortFilterController != null)
                SortFilterController.Delete(CategoryName, name);
            // Lowered so that forcing the placeholder below doesn't reload the browser; the
            // working files stay as they are.
            IsLoaded = false;
            SetSavedConfiguration();
            _comboBoxSavedConfiguration.SelectedIndex = 0;
            SetConfigurationControls();
            IsLoaded = true;
        }

        /// <summary>
        /// Opens the chosen configuration: a saved one's pair, or the library's defaults of the category, is
        /// copied over the working files, and the browser reloads.
        /// </summary>
        private void comboBoxSavedConfiguration_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while the list is being built or rebound.
            if (!IsLoaded || SelectedRow == null)
                return;
            try
            {
                if (SelectedName != null)
                {
                    string spFile, sgFile;
                    GetFiles(SelectedName, out spFile, out sgFile);
                    // The pair is copied over the working files, which the browser reads on the
                    // reload below.
                    InputOutputUtilities.CopyFile(spFile, ApplicationData.GetFileName(Controler.selectedParametersFileName, ApplicationData.FileExistsAction.Delete));
                    InputOutputUtilities.CopyFile(sgFile, ApplicationData.GetFileName(Controler.groupingFileName, ApplicationData.FileExistsAction.Delete));
                }
                else if (DataSetUtilities.GetValueBool(SelectedRow.Row, "IsDefault") && Controler.DefaultConfiguration != null)
                {
                    // For the defaults, the working files are deleted and the default
                    // configuration writes fresh column and grouping settings, with the filter
                    // given the grouping file's name as its serialization name.
                    ElementFilter filter = new ElementFilter { SerializationName = Controler.groupingFileName };
                    ElementFilterSelected filterSelected = null;
                    ApplicationData.DeleteFile(Controler.selectedParametersFileName);
                    ApplicationData.DeleteFile(Controler.groupingFileName);
                    Controler.DefaultConfiguration.SetDefaultSelectedParameters(new Group { Name = GlobalConstantsBid.GroupingCategory_Selected_Parameters }, ref filter);
                    Controler.DefaultConfiguration.SetDefaultFilterSelected(filter, ref filterSelected);
                }
                else
                {
                    // The placeholder only updates the buttons and leaves the browser as it is.
                    SetConfigurationControls();
                    return;
                }
                // Cleared so the reload applies the chosen configuration's saved sort and filter.
                if (SortFilterController != null)
                    SortFilterController.FromSelection = false;
                CloseDataRefresh();
                SetConfigurationControls();
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" comboBoxSavedConfiguration_SelectedIndexChanged(object sender, EventArgs e)  ", ex);
            }
        }

        /// <summary>Reloads the browser from the working files and applies the configuration's sort and filter.</summary>
        public virtual void CloseDataRefresh()
        {
            // The browser is reloaded from the working files first, so the sort and filter are
            // applied to the reloaded rows.
            _elementBrowser.RefreshDataHEAVY(false, false);
            SetSortFilter();
        }

        /// <summary>The saved sort and filter of the selected configuration, unless they are to come from the selection.</summary>
        public void SetSortFilter()
        {
            // Nothing is applied for the placeholder or the defaults, without a category, or while
            // the sort and filter are to come from the selection.
            if (SortFilterController == null || SortFilterController.FromSelection || SelectedName == null || CategoryName == null)
                return;
            BidBrowserModify2 bidBrowser = _elementBrowser.bidBrowser;
            SortFilterController.SetSortAndFilter(ref bidBrowser, CategoryName, SelectedName + ".xml");
        }
    }
}
