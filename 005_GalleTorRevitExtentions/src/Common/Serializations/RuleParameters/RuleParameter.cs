/*
 * Describes one configurable parameter for a settings grid in a form that survives XML
 * serialization. Its value is kept as text in ValueString, and for measured values the raw Revit
 * internal number is also kept in ValueDouble together with UnitType. The runtime Type is not
 * serialized, so SetDataType(Type) mirrors it in DataTypeString, and SetDataType() or
 * SetDataFromSerialization restores it after loading. Choice lists come either from KeyValues or
 * from a DataSourceData table; the SetDataSource methods turn a grid cell into a combo box or into
 * read-only text from them, and GetValueObject maps a chosen key back to the object stored in the
 * data source.
 */
using GalleTor.ElementExtentions.StorageClasses;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.UnitUtilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common.Serializations.RuleParameters
{
    public class RuleParameter
    {
        public string Name;
        public string Caption;
        public string Group;

        public string Format = "{ 0, 0 }";

        public string ValueString;
        
        public bool ManualyAdded;
        public string ObjectDisplayName;

        /// <summary>
        /// Excluded from XML; DataTypeString holds its type name instead.
        /// </summary>
        [XmlIgnore]
        public Type DataType;
        public string DataTypeString;

        public List<KeyValue> KeyValues;
        public DataSourceData DataSource;

        public bool ReadOnly;
        public bool Separtator;

        public double ValueDouble;
        public UnitType? UnitType;
        public bool Hidden;

        [XmlIgnore]
        public string ToolTipDescription { get; set; }

        public RuleParameter()
        {
        }

        #region Методы

        /// <summary>
        /// Creates the list on first use, so KeyValues stays null until a pair is added.
        /// </summary>
        public void AddKeyValue(string Key, string Value)
        {
            if (KeyValues == null)
                KeyValues = new List<KeyValue>();
            KeyValues.Add(new KeyValue(Key, Value));
        }

        public void SetDataType(Type type)
        {
            DataType = type;
            DataTypeString = type.ToString();
        }

        public void SetDataType()
        {
                DataType = Type.GetType(DataTypeString);
        }

        /// <summary>
        /// Replaces the caller's cell with a combo box whose stored value is each pair's Key and
        /// whose shown text is its Value. KeyValues must be filled first, for example through
        /// AddKeyValue; with null it throws NullReferenceException.
        /// </summary>
        public void SetDataSource(ref DataGridViewCell cell)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Key");
            dt.Columns.Add("Value");

            foreach (KeyValue kv in KeyValues)
                dt.Rows.Add(kv.Key, kv.Value);

            DataGridViewComboBoxCell oCell = new DataGridViewComboBoxCell();
            oCell.DataSource = dt;
            oCell.ValueMember = "Key";
            oCell.DisplayMember = "Value";
            cell = oCell;
        }

        /// <summary>
        /// Same idea backed by the DataSource table's view, sorted by SortName when one is set. The
        /// sort is applied to the table's shared DefaultView, so other users of that view see it
        /// too.
        /// </summary>
        public void SetDataSource1(ref DataGridViewCell cell)
        {
            DataGridViewComboBoxCell oCell = new DataGridViewComboBoxCell();
            if (DataSource.SortName != null)
                DataSource.DataTable.DefaultView.Sort = DataSource.SortName;
            oCell.DataSource = DataSource.DataTable.DefaultView;
            oCell.ValueMember = DataSource.ValueName;
            oCell.DisplayMember = DataSource.DisplayName;
            cell = oCell;
        }

        /// <summary>
        /// Keeps the existing cell and shows the data source's values in it as read-only text.
        /// </summary>
        public void SetDataSource2(ref DataGridViewCell cell)
        {
            cell.Value = DataSource.ValueStrings_ToString();
            cell.ReadOnly = true;
        }

        /// <summary>
        /// ValueDouble keeps the value as passed in Revit internal units, while ValueString holds
        /// it converted to the document's display units, with or without Revit rounding. If the
        /// conversion throws, the unconverted number is used as the text, so 1.5 stays "1.5" in
        /// current-culture formatting.
        /// </summary>
        public void SetValueDouble(Document _document, UnitType unitType, double valueDouble, bool useRevitRounding = false)
        {
            SetDataType(typeof(double));
            double value_in_currentUnits = 0;

            if (useRevitRounding)
            {
                try
                {
                    value_in_currentUnits = MyUnit.ConvertFromApiWithRounding(valueDouble, _document.GetUnits().GetFormatOptions(unitType).DisplayUnits, unitType, _document, false, false);
                }
                catch
                {
                    value_in_currentUnits = valueDouble;
                }
            }
            else
            {
                try
                {
                    value_in_currentUnits = MyUnit.CovertFromAPI(_document, unitType, valueDouble);
                }
                catch
                {
                    value_in_currentUnits = valueDouble;
                }
            }

            ValueString = Convert.ToString(value_in_currentUnits);
            ValueDouble = valueDouble;
            UnitType = unitType;
        }

        /// <summary>
        /// Filters DataSource.DataTable for rows whose ValueName equals fieldValue and returns that
        /// row's ObjectValueName cell only when exactly one row matches. Zero or several matches, a
        /// missing data source or an exception all return null.
        /// </summary>
        public object GetValueObject(string fieldValue)
        {
            try
            {
                if (DataSource != null)
                {
                    if (DataSource.DataTable != null)
                    {
                        DataView v = DataSetUtilities.GetDataView(DataSource.DataTable, DataSource.ValueName, fieldValue);
                        if (v.Count == 1)
                        {
                            return v[0][DataSource.ObjectValueName];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtilities.DebugUtils.WriteLine(" GetValueObject()  ", ex, this);
            }
            return null;
        }

        /// <summary>
        /// Call after deserializing: restores DataType from its name and, for unit values,
        /// recomputes ValueString from ValueDouble in the document's current units rounded to three
        /// decimals, so a converted 12.34567 shows as 12.346. If the conversion fails, the raw
        /// ValueDouble is rounded instead.
        /// </summary>
        public void SetDataFromSerialization(Document document)
        {
            DataType = Type.GetType(DataTypeString);
            if (UnitType != null)
            {
                UnitType uType = UnitType.Value;
                double value_inCurrentUnits = ValueDouble;
                try
                {
                    value_inCurrentUnits = MyUnit.CovertFromAPI(document, uType, ValueDouble);
                }
                catch { }
                ValueString = Math.Round(value_inCurrentUnits, 3).ToString();
            }
        }

        public void UpdateDataSource(string caption)
        {
            // The value is read before the caption and type change, and the parameter then becomes
            // a DataSourceData-typed entry.
            string value = DataSource.GetValueByDisplayName();
            Caption = caption;
            SetDataType(typeof(DataSourceData));
            ValueString = value;
        }
            
        #endregion
    }
}
