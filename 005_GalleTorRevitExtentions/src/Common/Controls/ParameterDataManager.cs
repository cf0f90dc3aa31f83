using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The data of the parameters a browser grid shows, taken from the parameter list each row carries in its
    /// hidden "ParameterInfoList" column.
    /// </summary>
    public class ParameterDataManager
    {
        /// <summary>
        /// Gives each column of a parameter the parameter's group and whether it is an instance or a type
        /// parameter as its header tooltip; the first row that has the parameter tells.
        /// </summary>
        public void SetToolTips(ref DataGridView dataGridView)
        {
            if (!dataGridView.Columns.Contains(GlobalConstantsBid.BidBrowserField_ParameterInfoList))
                return;
            var parameters = new Dictionary<string, ParameterInfo>();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Cells[GlobalConstantsBid.BidBrowserField_ParameterInfoList].Value is List<ParameterInfo> list)
                {
                    foreach (ParameterInfo parameter in list.Where(p => p.Name != null && !parameters.ContainsKey(p.Name)))
                        parameters.Add(parameter.Name, parameter);
                }
            }
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                if (parameters.TryGetValue(column.Name, out ParameterInfo parameter))
                {
                    column.ToolTipText = parameter.Group + ", " + (parameter.Instance
                        ? Localization.GetString("globalCaptionInstance", "Instance")
                        : Localization.GetString("globalCaptionType"));
                }
            }
        }
    }
}
