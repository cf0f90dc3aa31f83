using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;

namespace GalleTor.Revit.Extentions.Common.Serializations.RuleParameters
{
    /// <summary>
    /// A tool's settings as rows of rule parameters, kept as XML in the settings folder. Choices from a table keep
    /// the chosen display names (DataSource.ValueStrings); the tables themselves are given again on reading.
    /// </summary>
    public partial class RuleParameterSet
    {
        /// <summary>The table of the chosen rows in a DataSource.DataSet.</summary>
        public const string Selected_TableName = "Selected";

        public int CaptionWidth;
        public List<RuleParameter> RuleParameters = new List<RuleParameter>();

        public RuleParameterSet()
        {
        }

        #region Методы

        public RuleParameter GetRuleParameter(string name)
        {
            return RuleParameters?.FirstOrDefault(rp => rp.Name == name);
        }

        /// <summary>
        /// The parameter's value in Revit's internal units; defaultValue when the set has no such parameter.
        /// </summary>
        public double GetValueDouble1(string name, double defaultValue)
        {
            RuleParameter rp = GetRuleParameter(name);
            return rp != null ? rp.ValueDouble : defaultValue;
        }

        /// <summary>The parameter's text (the key of a choice); null when the set has no such parameter.</summary>
        public string GetValueString(string name)
        {
            return GetRuleParameter(name)?.ValueString;
        }

        /// <summary>An empty table of choices, Key and Value, as a rule parameter's KeyValues are shown.</summary>
        public static DataTable GetKeyValuesDataTable()
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Key");
            dataTable.Columns.Add("Value");
            return dataTable;
        }

        public bool GetValueBoolean(string name)
        {
            RuleParameter rp = GetRuleParameter(name);
            bool value;
            return rp != null && bool.TryParse(rp.ValueString, out value) && value;
        }

        /// <summary>One value chosen from the table: the row shown by displayName, its object in objectValueName.</summary>
        public void AddRuleParameter(string name, string caption, DataTable dataTable, string displayName, string valueName, string sortName, string objectValueName)
        {
            RuleParameter rp = NewDataSourceParameter(name, caption, dataTable, displayName, valueName, sortName, objectValueName);
            if (dataTable != null && dataTable.Rows.Count > 0)
                rp.DataSource.ValueStrings.Add(dataTable.Rows[0][displayName].ToString());
            rp.ValueString = rp.DataSource.ValueStrings_ToString();
            RuleParameters.Add(rp);
        }

        /// <summary>Any number of values chosen from the table in a list (SelectForm); none at first.</summary>
        public void AddRuleParameter1(string name, string caption, DataTable dataTable, string displayName, string valueName, string sortName, string objectValueName)
        {
            RuleParameter rp = NewDataSourceParameter(name, caption, dataTable, displayName, valueName, sortName, objectValueName);
            rp.DataSource.DataSourceType = DataSourceDataType.DataSet;
            rp.DataSource.DataTableName = name;
            rp.ValueString = rp.DataSource.ValueStrings_ToString();
            SetDataSet(rp.DataSource);
            RuleParameters.Add(rp);
        }

        RuleParameter NewDataSourceParameter(string name, string caption, DataTable dataTable, string displayName, string valueName, string sortName, string objectValueName)
        {
            RuleParameter rp = new RuleParameter()
            {
                Name = name,
                Caption = caption,
                DataSource = new DataSourceData()
                {
                    DataTable = dataTable,
                    DisplayName = displayName,
                    ValueName = valueName,
                    SortName = sortName,
                    ObjectValueName = objectValueName,
                    ValueStrings = new List<string>()
                }
            };
            rp.SetDataType(typeof(DataSourceData));
            return rp;
        }

        /// <summary>The DataSet a list choice is made in: a copy of the table, and the Selected table with the chosen rows.</summary>
        static void SetDataSet(DataSourceData dataSource)
        {
            if (dataSource.DataTable == null)
                return;
            DataSet dataSet = new DataSet();
            DataTable table = dataSource.DataTable.Copy();
            table.TableName = dataSource.DataTableName;
            dataSet.Tables.Add(table);
            DataTable selected = dataSource.DataTable.Clone();
            selected.TableName = Selected_TableName;
            foreach (string name in dataSource.ValueStrings ?? new List<string>())
            {
                DataRow row = table.Rows.Cast<DataRow>().FirstOrDefault(r => r[dataSource.DisplayName]?.ToString() == name);
                if (row != null)
                    selected.ImportRow(row);
            }
            dataSet.Tables.Add(selected);
            dataSource.DataSet = dataSet;
        }

        public void Serialize(string serializationName)
        {
            ApplicationData.SerializeXml(this, serializationName);
        }

        /// <summary>The stored set as written, without its tables; null when none is stored.</summary>
        public static RuleParameterSet Deserialize(string fileName)
        {
            try
            {
                if (!System.IO.File.Exists(ApplicationData.GetFileName(fileName, false)))
                    return null;
                return ApplicationData.DeserializeXml(typeof(RuleParameterSet), fileName) as RuleParameterSet;
            }
            catch (Exception ex)
            {
                DebugUtilities.DebugUtils.WriteLine(" Deserialize(string fileName)  ", ex);
            }
            return null;
        }

        /// <summary>
        /// The stored set with its tables: each choice gets the table of its name from dataTables, values in units
        /// are shown in the document's units, and captions are read again from the resource managers where they
        /// hold the parameter's name. Without a stored set, rpsDefault.
        /// </summary>
        public static RuleParameterSet Deserialize(string serializationName, List<ResourceManager> lrm, DataSet dataTables, Document document, RuleParameterSet rpsDefault)
        {
            RuleParameterSet rpSet = Deserialize(serializationName);
            if (rpSet == null)
                return rpsDefault;
            rpSet.SetTables(lrm, dataTables, document);
            return rpSet;
        }

        internal void SetTables(List<ResourceManager> lrm, DataSet dataTables, Document document)
        {
            foreach (RuleParameter rp in RuleParameters ?? new List<RuleParameter>())
            {
                rp.SetDataFromSerialization(document);
                string caption = lrm?.Select(rm => rm.GetString(rp.Name)).FirstOrDefault(c => !string.IsNullOrEmpty(c));
                if (caption != null)
                    rp.Caption = caption;
                if (rp.DataSource == null)
                    continue;
                if (dataTables != null && dataTables.Tables.Contains(rp.Name))
                    rp.DataSource.DataTable = dataTables.Tables[rp.Name];
                if (rp.DataSource.ValueStrings == null)
                    rp.DataSource.ValueStrings = new List<string>();
                if (rp.DataSource.DataSourceType == DataSourceDataType.DataSet)
                    SetDataSet(rp.DataSource);
            }
        }

        #endregion
    }
}
