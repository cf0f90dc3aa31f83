using System.Collections.Generic;
using System.Linq;
using GalleTor.Revit.Extentions.Common.Controls;

namespace GalleTor.Revit.Extentions.CalculateValue
{
    /// <summary>
    /// Picks one of the parameter names, under the caption; SelectedId is the index of the name taken (-1 before
    /// OK). The list picker FormListSelector does the work.
    /// </summary>
    public class SelectParameterListForm2 : FormListSelector
    {
        public SelectParameterListForm2(List<string> parameterNames, string caption)
            : base(parameterNames.Select((name, index) => new KeyValuePair<string, object>(name, index)).ToList())
        {
            Text = caption;
        }

        public new int SelectedId => base.SelectedId is int index ? index : -1;
    }
}
