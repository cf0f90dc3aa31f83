/*
 * Loads a tool's rules, shows them in a DataGridView and writes the grid back to an XML file.
 * Calls go in order: SetApplication, then InitRuleParameterConfiguration, then InitRulesControl,
 * then SaveRuleParameterConfiguration. The configuration is read from the saved file, the library
 * file or the subclass default, and its Data table is built if it is missing. Because
 * FieldDataSources is XmlIgnore, it is null after reading, so SetFieldDataSources must set it
 * before InitRulesControl builds the combo columns. GetFieldValue reads the Data table, not the
 * grid, so it sees the rules as last loaded or saved.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.RulesConfiguration
{
    /// <summary>
    /// A tool's rules as a grid: the fields and their lists come from the subclass, the rules are the rows of the
    /// configuration's Data table, kept as RulesConfigurationFileName in the settings folder. Without a saved file
    /// of this Version, the library's file of that name is read, else the subclass's default.
    /// </summary>
    public abstract class RuleParameterConfigurationController
    {
        /// <summary>
        /// A field whose Serialize is set keeps its grid column name, but its data column gets this
        /// postfix: field "Size" is stored in column "Size_Serialized".
        /// </summary>
        public const string Data_FieldName = "Data";
        public const string Serialize_Postfix = "_Serialized";

        public string RulesConfigurationFileName;
        public int Version;
        /// <summary>
        /// The folder named library beside the add-in's assembly holds the shipped rule files.
        /// </summary>
        public string LibraryLocation = Path.Combine(Path.GetDirectoryName(typeof(RuleParameterConfigurationController).Assembly.Location), "library");
        /// <summary>
        /// Null until InitRuleParameterConfiguration runs; every later method relies on it.
        /// </summary>
        public RuleParameterConfiguration RulesConfiguration;
        public RuleParameterConfigurationControl RulesControl;
        public UIApplication _uiApp;
        public Document _document;

        public abstract RuleParameterConfiguration SetDefaultConfiguration();
        public abstract void SetFieldDataSources();
        public abstract void SetFieldsData();
        public abstract object DeserializeValue(string fieldName, string value);
        public abstract void SelectionChanged(object sender, EventArgs e);
        public abstract void CellValueChanged(object sender, DataGridViewCellEventArgs e);
        public abstract void RowsAdded(object sender, DataGridViewRowsAddedEventArgs e);
        public abstract void SetRulesControlExternalCellValidating();

        public void SetApplication(UIApplication uiApp)
        {
            _uiApp = uiApp;
            // Needs an open active document; when ActiveUIDocument is null this throws.
            _document = uiApp.ActiveUIDocument.Document;
        }

        public void InitRuleParameterConfiguration()
        {
            // A source is skipped when Read gives null for it, which includes a file of another
            // Version. For example, with Version 3 and a saved file of Version 2, the library file
            // is tried, and if it is not 3 either, the subclass default is used.
            RulesConfiguration = Read(ApplicationData.GetFilePath(RulesConfigurationFileName))
                ?? Read(Path.Combine(LibraryLocation, RulesConfigurationFileName))
                ?? SetDefaultConfiguration();
            // Replacing Data drops every table it held. The new table's columns follow Fields, so
            // Fields must be set by this point.
            if (RulesConfiguration.Data == null || !RulesConfiguration.Data.Tables.Contains(Data_FieldName))
                RulesConfiguration.Data = NewData();
            SetFieldDataSources();
        }

        private RuleParameterConfiguration Read(string path)
        {
            RuleParameterConfiguration configuration = ApplicationData.DeserializeXmlFromPath(typeof(RuleParameterConfiguration), path) as RuleParameterConfiguration;
            // A Version that does not match counts as no file at all, so a change of layout
            // discards older saved rules.
            return configuration != null && configuration.Version == Version ? configuration : null;
        }

        /// <summary>A column a field: the object of a serialized field as its XML text.</summary>
        private DataSet NewData()
        {
            // A serialized field gets a string column whatever its FieldType. Both combo kinds get
            // int columns, which hold the Id of the chosen row.
            DataTable table = new DataTable(Data_FieldName);
            foreach (RuleParameterConfigurationField field in RulesConfiguration.Fields.Fields)
            {
                if (field.Serialize)
                    table.Columns.Add(field.Name + Serialize_Postfix, typeof(string));
                else if (field.FieldType == RuleParameterConfigurationFieldType.Boolean)
                    table.Columns.Add(field.Name, typeof(bool));
                else if (field.FieldType == RuleParameterConfigurationFieldType.Text)
                    table.Columns.Add(field.Name, typeof(string));
                else
                    table.Columns.Add(field.Name, typeof(int));
            }
            DataSet data = new DataSet();
            data.Tables.Add(table);
            return data;
        }

        /// <summary>
        /// The Id/Name shape matches the ValueMember and DisplayMember of the combo columns, so
        /// tables built here can serve as FieldDataSources.
        /// </summary>
        public DataTable GetDataTableStructureInt(string tableName)
        {
            DataTable table = new DataTable(tableName);
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            return table;
        }

        /// <summary>The value of the rule's field (the object of a serialized one); null for an unknown rule.</summary>
        public object GetFieldValue(string key, string fieldName)
        {
            // Keys are compared as text and the first match wins when keys repeat; the key column
            // named by KeyFieldName must exist.
            DataRow row = RulesConfiguration.Data.Tables[Data_FieldName].Rows.Cast<DataRow>()
                .FirstOrDefault(r => r[RulesConfiguration.Fields.KeyFieldName].ToString() == key);
            if (row == null)
                return null;
            // First throws when fieldName is not one of the fields.
            RuleParameterConfigurationField field = RulesConfiguration.Fields.Fields.First(f => f.Name == fieldName);
            // A DBNull cell becomes an empty string before DeserializeValue sees it.
            return field.Serialize ? DeserializeValue(fieldName, row[fieldName + Serialize_Postfix].ToString()) : row[fieldName];
        }

        /// <summary>The grid of the rules in the control: a column a field, the rules as rows, the subclass's handlers.</summary>
        public void InitRulesControl(RuleParameterConfigurationControl rulesControl)
        {
            RulesControl = rulesControl;
            DataGridView dgv = rulesControl.dgData;
            foreach (RuleParameterConfigurationField field in RulesConfiguration.Fields.Fields)
            {
                DataGridViewColumn column;
                if (field.FieldType == RuleParameterConfigurationFieldType.Boolean)
                {
                    column = new DataGridViewCheckBoxColumn();
                }
                else if (field.FieldType == RuleParameterConfigurationFieldType.ComboBox || field.FieldType == RuleParameterConfigurationFieldType.ComboBoxCell)
                {
                    DataGridViewComboBoxColumn combo = new DataGridViewComboBoxColumn() { ValueMember = "Id", DisplayMember = "Name", ValueType = typeof(int) };
                    // A ComboBoxCell column, or a ComboBox without a table named after its field,
                    // gets no list here, so its cells need their own.
                    if (field.FieldType == RuleParameterConfigurationFieldType.ComboBox && RulesConfiguration.FieldDataSources.Tables.Contains(field.Name))
                        combo.DataSource = RulesConfiguration.FieldDataSources.Tables[field.Name];
                    column = combo;
                }
                else
                {
                    column = new DataGridViewTextBoxColumn();
                    if (field.Serialize)
                        column.ValueType = typeof(object);
                }
                column.Name = field.Name;
                column.HeaderText = field.Caption;
                column.Visible = !field.Hidden;
                dgv.Columns.Add(column);
            }
            // Runs once all columns exist, so the subclass can address them by field name. It runs
            // before the handlers are attached, so filling the grid raises none of them.
            SetFieldsData();
            dgv.CurrentCellDirtyStateChanged += (s, e) =>
            {
                // Check box and combo edits are committed at once, so CellValueChanged fires on
                // the click and not only when the cell is left.
                if (dgv.CurrentCell is DataGridViewCheckBoxCell || dgv.CurrentCell is DataGridViewComboBoxCell)
                    dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            dgv.RowsAdded += RowsAdded;
            dgv.CellValueChanged += CellValueChanged;
            dgv.SelectionChanged += SelectionChanged;
            SetRulesControlExternalCellValidating();
        }

        /// <summary>The grid's rows become the rules and the configuration is saved in the settings folder.</summary>
        public void SaveRuleParameterConfiguration()
        {
            DataTable table = RulesConfiguration.Data.Tables[Data_FieldName];
            // The table is rebuilt from the grid, so rows deleted in the grid are gone; the empty
            // new-row placeholder is skipped.
            table.Rows.Clear();
            foreach (DataGridViewRow row in RulesControl.dgData.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow))
            {
                DataRow dataRow = table.NewRow();
                foreach (RuleParameterConfigurationField field in RulesConfiguration.Fields.Fields)
                {
                    // Hidden fields also have columns (added with Visible false), so every field
                    // can be looked up by name.
                    object value = row.Cells[field.Name].Value;
                    // The object is written as XML by its runtime type; an empty cell becomes
                    // DBNull.
                    if (field.Serialize)
                        dataRow[field.Name + Serialize_Postfix] = value == null ? (object)DBNull.Value : GalleTor.Utilities.SerializationUtils.Serializer.SerializeXmlToString(value, new System.Xml.Serialization.XmlSerializer(value.GetType()));
                    else
                        dataRow[field.Name] = value ?? DBNull.Value;
                }
                table.Rows.Add(dataRow);
            }
            // Only the file in the settings folder is written; the library copy stays as it was.
            ApplicationData.SerializeXmlWithPath(RulesConfiguration, ApplicationData.GetFilePath(RulesConfigurationFileName));
        }
    }
}
