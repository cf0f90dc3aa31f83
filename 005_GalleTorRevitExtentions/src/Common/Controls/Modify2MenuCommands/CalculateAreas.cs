using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using GalleTor.Revit.Extentions.Common.Controls.SortMark;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Reads what the areas command works on from the element grid.
    /// </summary>
    public class CalculateAreas
    {
        /// <summary>
        /// The category and elements of the grid's selection, and the area parameter of the selected column or, when
        /// that is none, one the user picks. False when the grid holds no single category or no parameter is chosen.
        /// </summary>
        public static bool CalculateAreasGetDataFromDataGrid(ref Category category, ref string parameterName, ref List<Element> elements,
            ref DataGridView dataGridView, Document document)
        {
            bool selectParameter;
            if (!CopyHostElementMarkCommand.CopyHostElementMarkGetDataFromDataGridREFACTORED(out selectParameter, ref category, ref parameterName,
                    ref elements, ref dataGridView, document, ParameterType.Area, true, false))
            {
                return false;
            }
            if (selectParameter)
            {
                parameterName = InstaceTextParametersGetter.GetParameter(document, category, ParameterType: ParameterType.Area);
            }
            return !string.IsNullOrWhiteSpace(parameterName);
        }
    }
}
