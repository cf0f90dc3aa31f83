/*
 * Keeps the rule table of an interference check and answers questions about it. The controller
 * defines the default rule columns: a hidden key, the rule name, the category, the insert element
 * type, the related category, the 3D shape, an active flag and a hidden serialized parameter set.
 * It also fills the combo box lists and handles the grid's events. Changing a row's insert type
 * narrows the shapes that row may pick. Changing its shape or category rebuilds the matching
 * parameter group inside the row's parameter set. The public lookups read stored rules by key when
 * a check runs.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.RulesConfiguration;
using Autodesk.Revit.DB;


#endregion


namespace GalleTor.Revit.Extentions.Utilities.InterferenceCheck.Controllers
{
    using Utilities = GalleTor.Revit.Extentions.Utilities;

    /// <summary>
    /// Grid-facing rule controller; the base class supplies the rule configuration, the rules
    /// control, the document and the field lookup used below.
    /// </summary>
    public class InterferenceCheckController : RuleParameterConfigurationController
    {
        #region Constructors

        /// <summary>
        /// Sets the file the rules are kept in and the configuration version;
        /// SetDefaultConfiguration copies this version into every configuration it builds.
        /// </summary>
        public InterferenceCheckController()
        {
            RulesConfigurationFileName = "InterferenceCheck_RuleParameterConfiguration.xml";
            Version = 4;
        }

        #endregion Constructors
        #region Methods

        /// <summary>
        /// Builds the eight fields in the order the grid shows them, with the Guid as the key
        /// field. On any exception it logs and returns null instead of a partial configuration.
        /// </summary>
        public override GalleTor.Revit.Extentions.Common.Serializations.RuleParameters.RuleParameterConfiguration SetDefaultConfiguration()
        {
            try
            {
                var configuration = 
                    new Common.Serializations.RuleParameters.RuleParameterConfiguration();
                configuration.Fields = new Common.Serializations.RuleParameters.RuleParameterConfigurationFields();
                // The Guid field is the row key. RowsAdded fills it in, and the lookups by key
                // below find rules through the value it holds.
                configuration.Fields.KeyFieldName = InterferenceCheckConstants.Guid_FieldName;
                configuration.Fields.Fields = new List<Common.Serializations.RuleParameters.RuleParameterConfigurationField>();

                //Guid
                var field = new Common.Serializations.RuleParameters.RuleParameterConfigurationField();
                field.Name = InterferenceCheckConstants.Guid_FieldName;
                field.Caption = InterferenceCheckConstants.Guid_FieldName;
                field.FieldType = Common.Serializations.RuleParameters.RuleParameterConfigurationFieldType.Text;
                field.Hidden = true;
                configuration.Fields.Fields.Add(field);

                //RuleName_FieldName
                field = new Common.Serializations.RuleParameters.RuleParameterConfigurationField();
                field.Name = InterferenceCheckConstants.RuleName_FieldName;
                field.Caption = "Rule Name";
                field.FieldType = Common.Serializations.RuleParameters.RuleParameterConfigurationFieldType.Text;
                configuration.Fields.Fields.Add(field);

                //RelatedCategory_FieldName
                field = new Common.Serializations.RuleParameters.RuleParameterConfigurationField();
                field.Name = InterferenceCheckConstants.RelatedCategory_FieldName;
                field.Caption = "Category";
                field.FieldType = Common.Serializations.RuleParameters.RuleParameterConfigurationFieldType.ComboBox;
                configuration.Fields.Fields.Add(field);

                //insertFamilyType_FieldName
                field = new Common.Serializations.RuleParameters.RuleParameterConfigurationField();
                field.Name = InterferenceCheckConstants.InsertFamilyType_FieldName;
                field.Caption = "Insert Element Type";
                field.FieldType = Common.Serializations.RuleParameters.RuleParameterConfigurationFieldType.ComboBox;
                configuration.Fields.Fields.Add(field);

                //RelatedCategory1_FieldName
                field = new Common.Serializations.RuleParameters.RuleParameterConfigurationField();
                field.Name = InterferenceCheckConstants.RelatedCategory1_FieldName;
                field.Caption = "Related Category";
                field.FieldType = Common.Serializations.RuleParameters.RuleParameterConfigurationFieldType.ComboBox;
                configuration.Fields.Fields.Add(field);

                //Shape
                field = new Common.Serializations.RuleParameters.RuleParameterConfigurationField();
                field.Name = InterferenceCheckConstants.Shape_FieldName;
                field.Caption = "3D Shape";
                // Unlike the other combo fields, the shape list is set per cell. SetShape gives
                // each row its own list, because the allowed shapes depend on that row's insert
                // type.
                field.FieldType = Common.Serializations.RuleParameters.RuleParameterConfigurationFieldType.ComboBoxCell;
                configuration.Fields.Fields.Add(field);

                //Active
                field = new Common.Serializations.RuleParameters.RuleParameterConfigurationField();
                field.Name = InterferenceCheckConstants.Active_FieldName;
                field.Caption = "Active";
                field.FieldType = Common.Serializations.RuleParameters.RuleParameterConfigurationFieldType.Boolean;
                configuration.Fields.Fields.Add(field);

                //RuleParameterSet
                field = new Common.Serializations.RuleParameters.RuleParameterConfigurationField();
                field.Name = InterferenceCheckConstants.RuleParameterSet_FieldName;
                field.Caption = InterferenceCheckConstants.RuleParameterSet_FieldName;
                field.FieldType = Common.Serializations.RuleParameters.RuleParameterConfigurationFieldType.Text;
                field.Hidden = true;
                // Marked for serialization because its value is an object, not a plain value.
                // SetFieldsData reads it back from a column named with Serialize_Postfix, and
                // DeserializeValue turns its XML back into a RuleParameterSet.
                field.Serialize = true;
                configuration.Fields.Fields.Add(field);

                configuration.Version = this.Version;
                return configuration;
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }


        public override void SetFieldDataSources()
        {
            try
            {
                // A fresh data set on each call keeps tables from a previous call from clashing by
                // name when they are added again.
                RulesConfiguration.FieldDataSources = new DataSet();

                var t1 = InsertElements.ByCategory.RulesConfiguration.RulesConfiguration.GetRelatedCategories();
                // Each table is named after the field whose combo list it feeds.
                t1.TableName = InterferenceCheckConstants.RelatedCategory_FieldName;
                RulesConfiguration.FieldDataSources.Tables.Add(t1);

                // The copy leaves the Category list untouched. Only the Related Category list gets
                // an extra first row with Id 0. GetKeyByRelatedCategory4AllCategories filters on
                // that 0 to find rules that apply to all related categories.
                var t2 = t1.Copy();
                t2.TableName = InterferenceCheckConstants.RelatedCategory1_FieldName;
                var row = t2.NewRow();
                row["Id"] = 0;
                row["Name"] = "-- All Categories";
                t2.Rows.InsertAt(row, 0);
                RulesConfiguration.FieldDataSources.Tables.Add(t2);

                // The shape table is added with its structure only. SetShape later fills each
                // row's own shape list.
                var t3 = GetDataTableStructureInt(InterferenceCheckConstants.Shape_FieldName);
                RulesConfiguration.FieldDataSources.Tables.Add(t3);

                //Point
                var t4 = GetDataTableStructureInt(InterferenceCheckConstants.InsertFamilyType_FieldName);
                // These ids are cast straight to InsertFamilyType elsewhere in this class, so they
                // must stay in step with that enum's values.
                t4.Rows.Add(0, "Point Based");
                t4.Rows.Add(1, "Line Based");
                RulesConfiguration.FieldDataSources.Tables.Add(t4);
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// Shows the parameter set editor only for a saved row whose hidden parameter set cell
        /// holds a value; otherwise the editor stays hidden.
        /// </summary>
        public override void SelectionChanged(
            object sender,
            EventArgs e)
        {
            try
            {
                var dgv = sender as DataGridView;
                if (dgv != null)
                {
                    // Hidden first, so that landing on the placeholder row or on an empty cell
                    // never leaves the previous row's parameters on screen.
                    RulesControl.ruleParameterSetControlMain.Visible = false;

                    var row = dgv.CurrentCell.OwningRow;
                    if (!row.IsNewRow)
                    {
                        var ruleParameterSetControlMain = RulesControl.ruleParameterSetControlMain;
                        if (row.Cells[InterferenceCheckConstants.RuleParameterSet_FieldName].Value == null)
                        {
                            ruleParameterSetControlMain.Visible = false;
                            return;
                        }

                        var ruleParameterSet = row.Cells[InterferenceCheckConstants.RuleParameterSet_FieldName].Value
                            as GalleTor.Revit.Extentions.Common.Serializations.RuleParameters.RuleParameterSet;

                        ruleParameterSetControlMain.Visible = true;
                        // The editor is initialised with the row's own set and then filled. Edits
                        // come back to the row through ruleParameterSetControlMain_CellValidating.
                        ruleParameterSetControlMain.Init(ruleParameterSet);
                        ruleParameterSetControlMain.SetData();
                    }
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// Dispatches by column name; edits in any other column need no follow-up.
        /// </summary>
        public override void CellValueChanged(
            object sender,
            DataGridViewCellEventArgs e)
        {
            try
            {
                var dgv = sender as DataGridView;
                if (dgv != null)
                {
                    if (dgv.Columns[e.ColumnIndex].Name == InterferenceCheckConstants.InsertFamilyType_FieldName)
                    {
                        // Runs before the shape update because SetShape may replace a shape the
                        // new insert type does not allow. The shape parameters are then built from
                        // the corrected shape. They also depend on the insert type, since a
                        // cylinder gets a height only when point based.
                        UpdateInsertFamilyTypeParameters(dgv, e);
                        UpdateShapeParameters(dgv, e);
                    }
                    else if (dgv.Columns[e.ColumnIndex].Name == InterferenceCheckConstants.Shape_FieldName)
                    {
                        UpdateShapeParameters(dgv, e);
                    }
                    else if (dgv.Columns[e.ColumnIndex].Name == InterferenceCheckConstants.RelatedCategory_FieldName)
                    {
                        UpdateRelatedCategoryParameters(dgv, e);
                    }
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// Only forwards the edited row to SetShape.
        /// </summary>
        private void UpdateInsertFamilyTypeParameters(
            DataGridView dgv,
            DataGridViewCellEventArgs e)
        {
            this.SetShape(dgv.Rows[e.RowIndex]);
        }

        /// <summary>
        /// Rebuilds the row's shape list from its insert type and keeps the shape value inside that
        /// list. If the insert type cell is empty, the cast throws out of this method and the
        /// caller's handler logs it.
        /// </summary>
        private void SetShape(DataGridViewRow row)
        {
            var insertFamilyType =
                (Utilities.InterferenceCheck.Enums.InsertFamilyType)(int)row.Cells[InterferenceCheckConstants.InsertFamilyType_FieldName].Value;

            var t4 = GetDataTableStructureInt(InterferenceCheckConstants.Shape_FieldName);

            switch (insertFamilyType)
            {
                case Utilities.InterferenceCheck.Enums.InsertFamilyType.Point:
                    t4.Rows.Add(0, "Element Solid");
                    t4.Rows.Add(1, "Prism");
                    t4.Rows.Add(2, "Cilinder");
                    t4.Rows.Add(3, "Sphere");
                    t4.Rows.Add(4, "Halfsphere");
                    break;
                // A line-based insert allows only the cylinder, id 2, so a row switched from Point
                // to Line with Prism (1) selected is moved to 2 below.
                case Utilities.InterferenceCheck.Enums.InsertFamilyType.Line:
                    t4.Rows.Add(2, "Cilinder");
                    break;
            }

            var cell = row.Cells[InterferenceCheckConstants.Shape_FieldName] as DataGridViewComboBoxCell;

            // The cell's value type is made to match the Id column, so the int values stored in
            // the row match items in the list.
            cell.ValueType = t4.Columns["Id"].DataType;
            cell.DataSource = t4.DefaultView;
            cell.ValueMember = "Id";
            cell.DisplayMember = "Name";

            try
            {
                var id = (int)row.Cells[InterferenceCheckConstants.Shape_FieldName].Value;
                // Looks for the current shape id in the new list. Example: a Line row holding 1
                // finds no match and gets the first listed id, 2. A row holding 2 is left alone.
                var dataView = new DataView(t4, DataSetUtilities.GetString4RowFilter("Id", id), "", DataViewRowState.CurrentRows);
                if (dataView.Count == 0)
                {
                    // If the insert type matched no case, the list is empty and this index throws.
                    // The empty catch below then leaves the value as it was, as it does when the
                    // shape cell is empty.
                    row.Cells[InterferenceCheckConstants.Shape_FieldName].Value = t4.Rows[0]["Id"];
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the category-dependent group of the row's parameter set. Any category other
        /// than the two below ends up with that group empty.
        /// </summary>
        private void UpdateRelatedCategoryParameters(
            DataGridView dgv,
            DataGridViewCellEventArgs e)
        {
            var categoryId = (BuiltInCategory)(int)dgv.Rows[e.RowIndex].Cells[InterferenceCheckConstants.RelatedCategory_FieldName].Value;
            var ruleParameterSet =
                dgv.Rows[e.RowIndex].Cells[InterferenceCheckConstants.RuleParameterSet_FieldName].Value
                as Common.Serializations.RuleParameters.RuleParameterSet;

            // The old group is removed first so that changing the category never leaves parameters
            // from a previous category behind.
            ruleParameterSet.DeleteGroup(InterferenceCheckConstants.RelatedCategory_FieldName);

            switch (categoryId)
            {
                case BuiltInCategory.OST_Sprinklers:
                case BuiltInCategory.OST_DuctTerminal:
                    // Sprinklers and duct terminals get a string choice parameter with three keys,
                    // preselected to the first key.
                    var ruleParameter = new GalleTor.Revit.Extentions.Common.Serializations.RuleParameters.RuleParameter();
                    ruleParameter.Name = "SprinklerAlgorithm";
                    ruleParameter.Caption = "Algorithm";
                    ruleParameter.AddKeyValue("K", "Kosto");
                    ruleParameter.AddKeyValue("1", "vz 001");
                    ruleParameter.AddKeyValue("2", "vz 002");
                    ruleParameter.ValueString = "K";
                    ruleParameter.Group = InterferenceCheckConstants.RelatedCategory_FieldName;
                    ruleParameter.SetDataType(typeof(string));
                    ruleParameterSet.RuleParameters.Add(ruleParameter);
                    break;
            }
        }

        /// <summary>
        /// Replaces the shape group of the row's parameter set with the length parameters the
        /// chosen shape needs. Element Solid, and any shape not listed below, gets none.
        /// </summary>
        private void UpdateShapeParameters(
            DataGridView dgv,
            DataGridViewCellEventArgs e)
        {
            var shapeId =
                (Utilities.InterferenceCheck.Enums.SolidProfileShape)(int)dgv.Rows[e.RowIndex].Cells[InterferenceCheckConstants.Shape_FieldName].Value;
            var ruleParameterSet =
                dgv.Rows[e.RowIndex].Cells[InterferenceCheckConstants.RuleParameterSet_FieldName].Value
                as Common.Serializations.RuleParameters.RuleParameterSet;

            // The old group is removed first, so switching from Prism to Sphere drops Width,
            // Height and Depth and leaves only Radius.
            ruleParameterSet.DeleteGroup(InterferenceCheckConstants.Shape_FieldName);

            switch (shapeId)
            {
                case Utilities.InterferenceCheck.Enums.SolidProfileShape.Prism:
                    // Each length parameter is added to the Shape group with a default value of 0,
                    // so DeleteGroup can remove it again on the next change.
                    ruleParameterSet.AddRuleParameter(_document, InterferenceCheckConstants.Width_ParameterName, "Width", UnitType.UT_Length, 0, true, false, InterferenceCheckConstants.Shape_FieldName);
                    ruleParameterSet.AddRuleParameter(_document, InterferenceCheckConstants.Height_ParameterName, "Height", UnitType.UT_Length, 0, true, false, InterferenceCheckConstants.Shape_FieldName);
                    ruleParameterSet.AddRuleParameter(_document, InterferenceCheckConstants.Depth_ParameterName, "Depth", UnitType.UT_Length, 0, true, false, InterferenceCheckConstants.Shape_FieldName);
                    break;
                case Utilities.InterferenceCheck.Enums.SolidProfileShape.Cilinder:
                    ruleParameterSet.AddRuleParameter(_document, InterferenceCheckConstants.Radius_ParameterName, "Radius", UnitType.UT_Length, 0, true, false, InterferenceCheckConstants.Shape_FieldName);
                    // An empty or invalid insert type makes the cast throw. The catch swallows it,
                    // so the cylinder keeps only its radius.
                    try
                    {
                        var insertFamilyType = (Utilities.InterferenceCheck.Enums.InsertFamilyType)(int)dgv.Rows[e.RowIndex].Cells[InterferenceCheckConstants.InsertFamilyType_FieldName].Value;
                        switch (insertFamilyType)
                        {
                            case Utilities.InterferenceCheck.Enums.InsertFamilyType.Point:
                                ruleParameterSet.AddRuleParameter(_document, InterferenceCheckConstants.Height_ParameterName, "Height", UnitType.UT_Length, 0, true, false, InterferenceCheckConstants.Shape_FieldName);
                                break;
                        }
                    }
                    catch 
                    {
                    }
                    break;
                case Utilities.InterferenceCheck.Enums.SolidProfileShape.Sphere:
                case Utilities.InterferenceCheck.Enums.SolidProfileShape.HalfSphere:
                    ruleParameterSet.AddRuleParameter(_document, InterferenceCheckConstants.Radius_ParameterName, "Radius", UnitType.UT_Length, 0, true, false, InterferenceCheckConstants.Shape_FieldName);
                    break;
            }
        }

        /// <summary>
        /// Hooks the editor's validation so that every edit in the parameter panel is copied back
        /// to the grid row.
        /// </summary>
        public override void SetRulesControlExternalCellValidating()
        {
            RulesControl.ruleParameterSetControlMain.ExternalCellValidating += ruleParameterSetControlMain_CellValidating;
        }

        /// <summary>
        /// Reads the set back from the editor and stores it in the hidden cell of the row now
        /// current in the main grid. A null set leaves the cell unchanged.
        /// </summary>
        private void ruleParameterSetControlMain_CellValidating(
           object sender,
           DataGridViewCellValidatingEventArgs e)
        {
            try
            {
                var dgv = sender as DataGridView;
                if (dgv != null)
                {
                    var ruleParameterSet = RulesControl.ruleParameterSetControlMain.GetRuleParameterSet(_document);
                    if (ruleParameterSet != null)
                    {
                        var cell = RulesControl.dgData.CurrentCell;
                        if (cell != null)
                        {
                            cell.OwningRow.Cells[InterferenceCheckConstants.RuleParameterSet_FieldName].Value = ruleParameterSet;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// Loads saved rules into the grid, one grid row for each stored data row. Plain fields are
        /// copied as they are, and the parameter set is rebuilt from its XML column.
        /// </summary>
        public override void SetFieldsData()
        {
            try
            {
                if (RulesConfiguration.Data != null)
                {
                    var ds = RulesConfiguration.Data;
                    var dt = ds.Tables[Data_FieldName];

                    // The grid is assumed to have no data rows yet, so the i-th added row is
                    // dgv.Rows[i].
                    int i = 0;
                    DataGridView dgv = RulesControl.dgData;
                    foreach (DataRow row in dt.Rows)
                    {
                        // Adding the row fires RowsAdded, which gives it a new Guid, Active false
                        // and an empty parameter set. The loop below then overwrites them with the
                        // stored values.
                        dgv.Rows.Add();
                        var dgvRow = dgv.Rows[i];
                        foreach (var field in RulesConfiguration.Fields.Fields)
                        {
                            if (field.Name == InterferenceCheckConstants.RuleParameterSet_FieldName)
                            {
                                var sString = row[InterferenceCheckConstants.RuleParameterSet_FieldName + Serialize_Postfix].ToString();

                                var ruleParameterSet = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(
                                    sString,
                                    typeof(GalleTor.Revit.Extentions.Common.Serializations.RuleParameters.RuleParameterSet)) as GalleTor.Revit.Extentions.Common.Serializations.RuleParameters.RuleParameterSet;
                                dgvRow.Cells[field.Name].Value = ruleParameterSet;
                            }
                            else
                            {
                                dgvRow.Cells[field.Name].Value = row[field.Name];
                                if (field.Name == InterferenceCheckConstants.Shape_FieldName)
                                {
                                    // SetShape reads the insert type from the row. In the default
                                    // field order InsertFamilyType comes before Shape, so it is
                                    // already set at this point.
                                    this.SetShape(dgvRow);
                                }
                            }
                        }
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        public override void RowsAdded(
            object sender,
            DataGridViewRowsAddedEventArgs e)
        {
            try
            {
                var dgv = sender as DataGridView;
                if (dgv != null)
                {
                    // The defaults go to the rows in e. For the placeholder row they go to the row
                    // being edited, and a row that already has a key is left as it is.
                    for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
                    {
                        var row = dgv.Rows[i];
                        if (row.IsNewRow)
                        {
                            if (dgv.CurrentCell == null)
                            {
                                continue;
                            }
                            row = dgv.CurrentCell.OwningRow;
                        }
                        // Convert.ToString turns a null value into "". A row with an empty or
                        // missing Guid gets the defaults, and a keyed row is skipped, so running
                        // this again does not replace an existing key.
                        if (row.IsNewRow || Convert.ToString(row.Cells[InterferenceCheckConstants.Guid_FieldName].Value) != "")
                        {
                            continue;
                        }

                        row.Cells[InterferenceCheckConstants.Guid_FieldName].Value = Guid.NewGuid().ToString();
                        row.Cells[InterferenceCheckConstants.Active_FieldName].Value = false;

                        // Every new row starts with an empty, non-null parameter list, so the
                        // Update methods can add groups to it right away.
                        var ruleParameterSet = new GalleTor.Revit.Extentions.Common.Serializations.RuleParameters.RuleParameterSet();
                        ruleParameterSet.RuleParameters = new List<Common.Serializations.RuleParameters.RuleParameter>();
                        row.Cells[InterferenceCheckConstants.RuleParameterSet_FieldName].Value = ruleParameterSet;
                    }
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// Rebuilds a stored value from its serialized text. Only the parameter set field is
        /// handled; other fields, and text that fails to parse, give null.
        /// </summary>
        public override object DeserializeValue(
            string fieldName,
            string value)
        {
            try
            {
                if (fieldName == InterferenceCheckConstants.RuleParameterSet_FieldName)
                {
                    var ruleParameterSet = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml(
                        value,
                        typeof(Common.Serializations.RuleParameters.RuleParameterSet)) as Common.Serializations.RuleParameters.RuleParameterSet;
                    return ruleParameterSet;
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Builds a separate controller, loads its rule configuration and hands it to an MEP system
        /// interference check, which then runs. The configuration is loaded first so that the
        /// controller's lookups have data when the check calls them.
        /// </summary>
        private void vzTmpRun(
            object sender, 
            EventArgs e)
        {
            try
            {
                var interferenceController = new InterferenceCheckController();
                interferenceController.InitRuleParameterConfiguration();

                var x = new MEPSystemElementsInterferenceCheck(_uiApp);
                x.InterferenceController = interferenceController;

                x.RunInterferenceCheck1();
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
        }

        /// <summary>
        /// Returns the Guid of an active rule whose Category equals categoryId and whose Related
        /// Category is 0, the "-- All Categories" entry. It returns null when there is no
        /// configuration, no match or an error.
        /// </summary>
        public string GetKeyByRelatedCategory4AllCategories(int categoryId)
        {
            try
            {
                if (this.RulesConfiguration == null)
                {
                    return null;
                }

                var ctdt = this.RulesConfiguration.Data.Tables[0];
                var dataView = new DataView(
                    ctdt,
                    DataSetUtilities.GetString4RowFilter(InterferenceCheckConstants.RelatedCategory_FieldName, categoryId)
                    + " AND "
                    + DataSetUtilities.GetString4RowFilter(InterferenceCheckConstants.RelatedCategory1_FieldName, 0)
                    + " AND "
                    + DataSetUtilities.GetString4RowFilter(InterferenceCheckConstants.Active_FieldName, true),
                    "",
                    DataViewRowState.CurrentRows);
                // The view is not sorted, so when several rules match, the first in table order
                // wins.
                if (dataView.Count > 0)
                {
                    return dataView[0][InterferenceCheckConstants.Guid_FieldName].ToString();
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }

        /// <summary>
        /// Reads a rule's shape by key. If the value is missing or not an int, it falls back to
        /// ElementSolid.
        /// </summary>
        public Utilities.InterferenceCheck.Enums.SolidProfileShape GetShape(string key)
        {
            try
            {
                var ruleShape = (Utilities.InterferenceCheck.Enums.SolidProfileShape)(int)GetFieldValue(
                    key,
                    InterferenceCheckConstants.Shape_FieldName);
                return ruleShape;
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return Utilities.InterferenceCheck.Enums.SolidProfileShape.ElementSolid;
        }

        /// <summary>
        /// Reads a rule's insert type by key. On any failure it falls back to Point, so a rule
        /// without a stored type is treated as point based.
        /// </summary>
        public Utilities.InterferenceCheck.Enums.InsertFamilyType GetInsertFamilyType(string key)
        {
            try
            {
                var insertFamilyType = (Utilities.InterferenceCheck.Enums.InsertFamilyType)(int)GetFieldValue(
                    key,
                    InterferenceCheckConstants.InsertFamilyType_FieldName);
                return insertFamilyType;
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return Utilities.InterferenceCheck.Enums.InsertFamilyType.Point;
        }

        /// <summary>
        /// Returns the rule's parameter set, or null if the key is unknown or the stored value is
        /// not a RuleParameterSet.
        /// </summary>
        public Common.Serializations.RuleParameters.RuleParameterSet GetRuleParameterSet(string key)
        {
            try
            {
                var result = GetFieldValue(key, InterferenceCheckConstants.RuleParameterSet_FieldName)
                    as Common.Serializations.RuleParameters.RuleParameterSet;
                return result;
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        }

        /// <summary>
        /// True when the element's location fits the rule's insert type. Point needs a location
        /// point, and Line needs a location curve that is a straight Line, so an arc fails the
        /// cast. Any other type, or an error, gives false.
        /// </summary>
        public bool CheckLocation(
            string key,
            Element element)
        {
            try
            {
                var insertFamilyType = GetInsertFamilyType(key);
                switch (insertFamilyType)
                {
                    case Utilities.InterferenceCheck.Enums.InsertFamilyType.Point:
                        var point = GalleTor.Geometry.LocationUtils.GetLocationPointPoint(element);
                        if (point != null)
                        {
                            return true;
                        }
                        break;
                    case Utilities.InterferenceCheck.Enums.InsertFamilyType.Line:
                        var line = GalleTor.Geometry.LocationUtils.GetLocationCurveCurve(element) as Line;
                        if (line != null)
                        {
                            return true;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" aaaaaa  ", ex, this);
            }
            return false;
        }

        #endregion Methods
    }
}
