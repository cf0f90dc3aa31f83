using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// What the grid's commands (Modify2CommonCommandsCntroller) ask of the browser: the selected elements, the
    /// elements of a category, a parameter made a column, and the grid read again.
    /// </summary>
    public partial class ElementBrowserModify2
    {
        /// <summary>The elements of the rows with a selected cell.</summary>
        public List<Element> GetSelectedElements()
        {
            return bidBrowser.dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct()
                .Select(r => r.Cells[ElementsToDataTable.ColumnElement].Value as ElementInfoCS)
                .Where(i => i != null && i.Element != null).Select(i => i.Element).Distinct().ToList();
        }

        public List<Element> GetAllElementsAsElementsForCategory(int categoryId)
        {
            return Elements.Where(i => i.Element != null && i.Element.Category != null && i.Element.Category.Id.IntegerValue == categoryId)
                .Select(i => i.Element).ToList();
        }

        /// <summary>The parameter, as the first of the elements that has it gives it, joins the parameters offered as columns.</summary>
        public void AddToAllParametersIfNeeded(string parameterName, List<Element> elements)
        {
            if (bidBrowser._allParameters == null || bidBrowser._allParameters.Any(p => p.Name == parameterName))
                return;
            ParameterInfo info = FindParameterInfo(parameterName, elements);
            if (info != null)
                bidBrowser._allParameters.Add(info);
        }

        /// <summary>The parameter becomes a column of the controler's working file (when it is not one already).</summary>
        public void AddToSelectedParameters(string parameterName)
        {
            ElementInfoControlerModify2 elementInfoControler = controler as ElementInfoControlerModify2;
            if (elementInfoControler == null)
                return;
            List<ParameterInfo> selected = elementInfoControler.GetSelectedParameters() ?? new List<ParameterInfo>();
            if (selected.Any(p => p.Name == parameterName))
                return;
            ParameterInfo info = (bidBrowser._allParameters == null ? null : bidBrowser._allParameters.FirstOrDefault(p => p.Name == parameterName))
                ?? FindParameterInfo(parameterName, Elements.Select(i => i.Element).ToList())
                ?? new ParameterInfo(parameterName, StorageType.String);
            selected.Add(info);
            ApplicationData.SerializeXml(selected, elementInfoControler.selectedParametersFileName);
        }

        private static ParameterInfo FindParameterInfo(string parameterName, List<Element> elements)
        {
            foreach (Element element in elements.Where(e => e != null))
            {
                Parameter parameter = element.LookupParameter(parameterName);
                if (parameter != null)
                    return new ParameterInfo(parameter, true);
                Element type = element.Document.GetElement(element.GetTypeId());
                parameter = type == null ? null : type.LookupParameter(parameterName);
                if (parameter != null)
                    return new ParameterInfo(parameter, false);
            }
            return null;
        }

        public void RefreshDataLIGHT(string parameterName)
        {
            RefreshDataLIGHT(parameterName, new List<string> { parameterName }, false, true, false);
        }

        /// <summary>
        /// The grid after its elements' parameters were written: the table is read again with the working file's
        /// columns (the new parameters among them), keeping the grid's filters and sort with keepUiData.
        /// </summary>
        public void RefreshDataLIGHT(string parameterName, List<string> parameterNames, bool reinitializeElements, bool keepUiData, bool selectElements)
        {
            List<Element> selection = selectElements ? GetSelectedElements() : null;
            RefreshDataHEAVY(keepUiData, reinitializeElements);
            if (selection == null)
                return;
            bidBrowser.dataGridView.ClearSelection();
            foreach (DataGridViewRow row in bidBrowser.dataGridView.Rows)
            {
                ElementInfoCS info = row.Cells[ElementsToDataTable.ColumnElement].Value as ElementInfoCS;
                row.Selected = info != null && selection.Contains(info.Element);
            }
        }
    }
}
