/*
 * Collects parameter definitions, one row each, in an editable grid and passes them to
 * NormativeData.CreateParameters. The type column offers the localized labels of the parameter
 * types in the Common unit group, and _types maps each label back to its ParameterType, so both
 * reading and writing Items go through those labels. OK validates the named rows and then creates
 * the parameters inside the document's open transaction or a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common.Controls.DataReader;
using GalleTor.Revit.Extentions.Common.Normatives;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// Lists general parameters to give the elements, one a row: name, type, instance or type binding, and
    /// value. OK makes them (named with Prefix) and writes the values, in the transaction open in the document
    /// or in one of its own.
    /// </summary>
    public partial class GeneralParameterCreatorForm : Form
    {
        readonly Document _document;
        readonly List<Element> _elements;
        /// <summary>
        /// Maps a label to its parameter type; if two types share a label, the one enumerated last
        /// wins.
        /// </summary>
        readonly Dictionary<string, ParameterType> _types = new Dictionary<string, ParameterType>();

        /// <summary>
        /// Passed to CreateParameters together with the items; defaults to the empty string.
        /// </summary>
        public string Prefix = "";

        public GeneralParameterCreatorForm(UIApplication uiApp, string title, List<Element> elements)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            Text = title;
            _document = uiApp.ActiveUIDocument.Document;
            _elements = elements;
            foreach (ParameterType type in UnitTypeEnumerator.GetGroupedParameterTypesByUnitGroup(_document)[UnitGroup.Common])
                _types[LabelUtils.GetLabelFor(type)] = type;
            columnType.Items.AddRange(_types.Keys.Cast<object>().ToArray());
        }

        /// <summary>The rows that have a name.</summary>
        public List<GeneralParameterItem> Items
        {
            get
            {
                // Rows without a name are skipped, so a half-filled blank row neither fails nor
                // counts. An unknown or empty type label falls back to Text, and an unset checkbox
                // counts as an instance binding.
                return dataGridView.Rows.Cast<DataGridViewRow>()
                    .Where(r => !r.IsNewRow && !string.IsNullOrWhiteSpace(r.Cells[columnName.Index].Value as string))
                    .Select(r => new GeneralParameterItem
                    {
                        Name = ((string)r.Cells[columnName.Index].Value).Trim(),
                        ParameterType = _types.TryGetValue(r.Cells[columnType.Index].Value as string ?? "", out ParameterType type) ? type : ParameterType.Text,
                        Instance = r.Cells[columnInstance.Index].Value as bool? ?? true,
                        Value = r.Cells[columnValue.Index].Value as string ?? ""
                    }).ToList();
            }
            set
            {
                // Replaces every row. Types outside the Common group have labels that are not
                // among the combo items.
                dataGridView.Rows.Clear();
                foreach (GeneralParameterItem item in value)
                    dataGridView.Rows.Add(item.Name, LabelUtils.GetLabelFor(item.ParameterType), item.Instance, item.Value);
            }
        }

        void dataGridView_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // New rows start as Text with instance binding, the same values that the fallbacks in
            // Items use.
            e.Row.Cells[columnType.Index].Value = LabelUtils.GetLabelFor(ParameterType.Text);
            e.Row.Cells[columnInstance.Index].Value = true;
        }

        void buttonOK_Click(object sender, EventArgs e)
        {
            // Commits the cell still being edited so that its value reaches Items.
            dataGridView.EndEdit();
            List<GeneralParameterItem> items = Items;
            // Rejects the input when no row is named, when a trimmed name repeats (a
            // case-sensitive comparison, so "Area" twice gives 1 distinct name against 2 items),
            // or when any name contains an invalid symbol.
            if (items.Count == 0 || items.Select(i => i.Name).Distinct().Count() < items.Count
                || items.Any(i => GlobalConstantsBid.Invalid_Name_Symbols.Any(i.Name.Contains)))
            {
                MessageBoxUtilities.ShowMessage("messageValueNotValid");
                return;
            }
            bool created;
            // A modifiable document already has a transaction open, so the parameters are created
            // inside it rather than in a new one.
            if (_document.IsModifiable)
                created = NormativeData.CreateParameters(_document, _elements, items, Prefix);
            else
                using (var transaction = new Transaction(_document, Text))
                {
                    transaction.Start();
                    created = NormativeData.CreateParameters(_document, _elements, items, Prefix);
                    // Commits even when CreateParameters returns false; the false result only
                    // keeps the form open with a message.
                    transaction.Commit();
                }
            if (!created)
            {
                MessageBoxUtilities.ShowMessage("messageParametersNotCreated");
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
