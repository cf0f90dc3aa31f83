using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands
{
    /// <summary>
    /// Replaces a nested type: the family type parameter of the grid's selected column is set, on the elements of
    /// the selected rows, to a type that the user picks among the loaded types of the category of its values.
    /// </summary>
    public class ReplaceNestedTypeCommand
    {
        /// <summary>
        /// Needs an open transaction. A type parameter is set on the type, once for all its elements. True when a
        /// value was set.
        /// </summary>
        public static bool ReplaceNestedType(UIApplication uiApp, DataGridView dataGridView)
        {
            Document document = uiApp.ActiveUIDocument.Document;
            if (dataGridView.SelectedCells.Count == 0)
            {
                return false;
            }
            string parameterName = dataGridView.SelectedCells[0].OwningColumn.Name;

            List<Parameter> parameters = new List<Parameter>();
            foreach (Element element in BidDataUtils.GetSelectedElements(dataGridView).Where(e => e.Document == document))
            {
                bool instance = false;
                Parameter parameter = element.GetParameter_InstanceOrType(parameterName, ref instance);
                if (parameter != null && !parameter.IsReadOnly && parameter.StorageType == StorageType.ElementId
                    && parameter.Definition.ParameterType == ParameterType.FamilyType && !parameters.Any(p => p.Element.Id == parameter.Element.Id))
                {
                    parameters.Add(parameter);
                }
            }

            // The types a value can take are those of the category of the types the parameters hold now.
            FamilySymbol current = parameters.Select(p => document.GetElement(p.AsElementId()) as FamilySymbol).FirstOrDefault(s => s != null && s.Category != null);
            if (current == null)
            {
                return false;
            }
            DataTable types = new DataTable();
            types.Columns.Add("Type", typeof(string));
            types.Columns.Add("TypeId", typeof(ElementId));
            foreach (FamilySymbol symbol in new FilteredElementCollector(document).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(s => s.Category != null && s.Category.Id == current.Category.Id).OrderBy(s => s.FamilyName + ": " + s.Name))
            {
                types.Rows.Add(symbol.FamilyName + ": " + symbol.Name, symbol.Id);
            }

            FormShowData form = new FormShowData(types.DefaultView, Ac.Mui.Localization.GetString("menuItemReplaceNestedType"),
                DataGridViewSelectionMode.FullRowSelect, true, new bool[] { true, false });
            form.dataGrid.MultiSelect = false;
            if (form.ShowDialog() != DialogResult.OK || form.dataGrid.SelectedRows.Count == 0)
            {
                return false;
            }
            ElementId typeId = (ElementId)((DataRowView)form.dataGrid.SelectedRows[0].DataBoundItem).Row["TypeId"];

            bool set = false;
            foreach (Parameter parameter in parameters.Where(p => p.AsElementId() != typeId))
            {
                set |= parameter.Set(typeId);
            }
            return set;
        }
    }
}
