using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ac.Mui;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.Migrate2013.Schedules
{
    /// <summary>
    /// The grid's check box that marks the cells of parameters a schedule can't show: while it is checked
    /// (a choice kept for the session), parameters whose id is not among SchedulableFields get their own
    /// colour. Changing it calls back the grid, which colours its cells again.
    /// </summary>
    public class SchedulableFieldColorController
    {
        public static bool _isChecked;

        private readonly Action<bool> _checkedChanged;

        public SchedulableFieldColorController(Action<bool> checkedChanged)
        {
            _checkedChanged = checkedChanged;
        }

        /// <summary>The parameters a schedule of the grid's category can show, by ParameterId.</summary>
        public List<ParameterInfoBase> SchedulableFields { get; set; }

        /// <summary>Puts the check box into the cell (column, row) of the panel.</summary>
        public void RefreshControlsBidData(TableLayoutPanel panel, int column, int row)
        {
            var checkBox = new CheckBox
            {
                Name = "checkBoxSchedulableFields",
                Text = Localization.GetString("checkBoxSchedulableFields", "Show fields not schedulable"),
                AutoSize = true,
                Checked = _isChecked
            };
            checkBox.CheckedChanged += (sender, e) =>
            {
                _isChecked = checkBox.Checked;
                _checkedChanged?.Invoke(_isChecked);
            };
            panel.Controls.Add(checkBox, column, row);
        }
    }
}
