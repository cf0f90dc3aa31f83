using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GalleTor.ElementExtentions;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms
{
    /// <summary>
    /// Picks the parameters whose values are kept when elements take another type, each with the parameter of the
    /// new type that takes its value: the one of the same name unless another of the same storage type is chosen.
    /// </summary>
    public partial class SelectParametersAndMappingForm : Form
    {
        readonly List<ParameterInfo> _newParameters;

        public SelectParametersAndMappingForm(List<ParameterInfo> oldParameters, List<ParameterInfo> newParameters)
        {
            InitializeComponent();
            Ac.Mui.Localization.SetControlsText(this);
            _newParameters = newParameters ?? new List<ParameterInfo>();
            var comparer = new AlphanumComparatorIvariantCultureInfo<string>();
            foreach (ParameterInfo parameter in (oldParameters ?? new List<ParameterInfo>()).OrderBy(p => ParameterInfo.GetParameterInfoName(p), comparer))
            {
                string name = ParameterInfo.GetParameterInfoName(parameter);
                int index = dgAvailable.Rows.Add(false, name);
                DataGridViewRow row = dgAvailable.Rows[index];
                row.Tag = parameter;
                DataGridViewComboBoxCell mapping = (DataGridViewComboBoxCell)row.Cells["MappedTo"];
                mapping.Items.Add("");
                foreach (ParameterInfo candidate in _newParameters.Where(p => p.StorageType == parameter.StorageType))
                {
                    string candidateName = ParameterInfo.GetParameterInfoName(candidate);
                    if (!mapping.Items.Contains(candidateName))
                        mapping.Items.Add(candidateName);
                }
                mapping.Value = mapping.Items.Contains(name) ? name : "";
            }
        }

        /// <summary>
        /// The parameters checked, in the order shown; each maps to the chosen parameter of the new type, or to none
        /// (its own name) when none is chosen.
        /// </summary>
        public List<ParameterInfo> SelectedParameters
        {
            get
            {
                var selected = new List<ParameterInfo>();
                foreach (DataGridViewRow row in dgAvailable.Rows)
                {
                    if (!(row.Cells["Keep"].Value is bool keep) || !keep)
                        continue;
                    ParameterInfo parameter = (ParameterInfo)row.Tag;
                    string mappedName = row.Cells["MappedTo"].Value as string;
                    parameter.MappedToParameterInfo = string.IsNullOrEmpty(mappedName) ? null
                        : _newParameters.FirstOrDefault(p => p.StorageType == parameter.StorageType && ParameterInfo.GetParameterInfoName(p) == mappedName);
                    selected.Add(parameter);
                }
                return selected;
            }
        }
    }
}
