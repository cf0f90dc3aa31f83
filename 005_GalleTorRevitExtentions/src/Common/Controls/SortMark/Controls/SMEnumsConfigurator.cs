/*
 * Lets the user edit the mark strings for the values of enumerated sort parameters. Setting Params
 * or Enums rebuilds the list box from the enums whose parameter exists, selects the first one, and
 * loads its value names and marks into a DataTable bound to the grid. Each finished cell edit
 * writes every row's trimmed mark back into the Marks of the enum that was last loaded, which
 * _lastSelectedEnumIndex tracks. The list is only filled once both properties are set; until then
 * only the grid is reloaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;

using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    partial class SMEnumsConfigurator
    {
        public SMEnumsConfigurator()
        {
            // -1 means no enum has been loaded yet, so SaveEnum does nothing until LoadEnum runs
            // with a selection.
            this._lastSelectedEnumIndex = -1;
            InitializeComponent();
            Load += SMEnumsConfigurator_Load;
        }

        private void SMEnumsConfigurator_Load(object sender, EventArgs e)
        {
            SetMultiLanguage();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SMParameters Params
        {
            get { return this._params; }
            set
            {
                this._params = value;
                RefreshEnumsList();
            }
        }

        private SMParameters _params;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public SMEnums Enums
        {
            get { return this._enums; }
            set
            {
                this._enums = value;
                RefreshEnumsList();
            }
        }

        private SMEnums _enums = null;
        private int _lastSelectedEnumIndex;

        public bool NonCompactNumbering
        {
            get { return this._nonCompactNumbering; }
            set { this._nonCompactNumbering = value; }
        }

        private bool _nonCompactNumbering;


        /// <summary>
        /// Either property may be set first. While one is still null, the list box is left as it is
        /// and only the grid is reloaded.
        /// </summary>
        private void RefreshEnumsList()
        {
            if (this._enums == null || this._params == null)
            {
                LoadEnum();
                return;
            }

            this.ListBoxEnums.Items.Clear();
            var myListBoxItems = new MyListBoxItems();
            foreach (KeyValuePair<SMParameterId, SMEnum> keyValue in this._enums )
            {
                // Enums whose parameter is missing from Params, or is marked as not existing, are
                // left out of the list.
                SMParameter paramSortOrderEnum = this._params.GetItem(keyValue.Key);

                if (paramSortOrderEnum != null && paramSortOrderEnum.Exists)
                     myListBoxItems.Add(keyValue.Value, paramSortOrderEnum.DisplayName);
            }
            myListBoxItems.ToListBoxItems(this.ListBoxEnums.Items);

            // Setting SelectedIndex raises SelectedIndexChanged, which loads the grid. The
            // LoadEnum call below also clears the grid when the list ends up empty.
            if(this.ListBoxEnums.Items.Count > 0)
                this.ListBoxEnums.SelectedIndex = 0;

            LoadEnum();
        }

        private void LoadEnum()
        {
            if (this.ListBoxEnums.SelectedItem == null)
            {
                this.DataGridViewEnumMarks.DataSource = null;
                return;
            }

            //Get selected enum
            var myListBoxItem = (MyListBoxItem)this.ListBoxEnums.SelectedItem;
            var paramEnum = (SMEnum) myListBoxItem.Key;
            // The index is remembered so SaveEnum writes to this enum even after the list
            // selection moves on.
            _lastSelectedEnumIndex = this.ListBoxEnums.SelectedIndex;

            var table = new DataTable("table");
            table.Columns.Add("EnumValue", typeof(string));
            table.Columns.Add("EnumName", typeof(string));
            table.Columns.Add("EnumMark", typeof(string));
            // Rows follow the order of Names. EnumValue holds the integer key as text so SaveEnum
            // can parse it back.
            foreach (KeyValuePair<int, string> keyValue in paramEnum.Names)
            {
                DataRow row = table.NewRow();
                row["EnumValue"] = keyValue.Key;
                row["EnumName"] = keyValue.Value;
                row["EnumMark"] = paramEnum.Marks[keyValue.Key];
                table.Rows.Add(row);
            }

            // The designer columns bind to the table through DataPropertyName, so their names must
            // match the table's column names.
            this.DataGridViewEnumMarks.AutoGenerateColumns = false;
            this.DataGridViewEnumMarks.DataSource = table;

            // The read-only name column uses its normal colors for selection, so a selected name
            // cell looks unselected.
            this.DataGridViewEnumMarks.Columns[this.DataGridViewTextBoxColumnEnumName.Name].DefaultCellStyle.SelectionBackColor = this.DataGridViewEnumMarks.BackgroundColor;
            this.DataGridViewEnumMarks.Columns[this.DataGridViewTextBoxColumnEnumName.Name].DefaultCellStyle.SelectionForeColor = this.DataGridViewEnumMarks.ForeColor;
        }

        private void SaveEnum()
        {
            if (this._lastSelectedEnumIndex < 0)
                return;

            // Merge changes to enums
            var listBoxItem = (MyListBoxItem)this.ListBoxEnums.Items[_lastSelectedEnumIndex];
            var paramEnum = (SMEnum)listBoxItem.Key;

            var table = (DataTable)DataGridViewEnumMarks.DataSource;
            // Every row is written back, not just the edited cell. Marks are trimmed, so " A " is
            // stored as "A".
            foreach (DataRow row in table.Rows)
            {
                int enumValue = int.Parse(row["EnumValue"].ToString());
                paramEnum.Marks[enumValue] = row["EnumMark"].ToString().Trim();
            }
        }

        private void ListBoxEnums_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Load associated enums
            LoadEnum();
        }

        private void DataGridViewEnumMarks_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            SaveEnum();
        }

        /// <summary>
        /// Runs on Load and replaces the designer's English texts with localized strings.
        /// </summary>
        private void SetMultiLanguage()
        {
            this.LabelEnums.Text = Localization.GetString("SMEnumsConfigurator_LabelEnums");
            this.LabelEnumMarks.Text = Localization.GetString("SMEnumsConfigurator_LabelEnumMarks");

            this.DataGridViewTextBoxColumnEnumName.HeaderText = Localization.GetString("SMEnumsConfigurator_DataGridViewTextBoxColumnEnumName");
            this.DataGridViewTextBoxColumnEnumMark.HeaderText = Localization.GetString("SMEnumsConfigurator_DataGridViewTextBoxColumnEnumMark");
        }
    }
}
