using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Ac.Mui;

using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Utilities;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark
{
    /// <summary>
    /// Finds the parameters of a category's elements, or of given elements, that a command can read or write, and
    /// asks the user to pick one of them in a list.
    /// </summary>
    public static class InstaceTextParametersGetter
    {
        private const string ColumnParameterName = "Parameter Name";

        public static string tools4RevitSharedFile
        {
            get { return SharedParameters.tools4RevitSharedFile; }
        }

        /// <summary>
        /// Asks for a writable instance parameter of the type of the category's elements. A parameterName that no
        /// element has yet is offered as well; picked, it is made a shared instance parameter of the category (this
        /// needs an open transaction). Null when the user cancels or nothing can be offered.
        /// </summary>
        public static string GetParameter(Document document, Category category, string parameterName = "", ParameterType ParameterType = ParameterType.Text,
            string caption = "", int width = 0, int height = 0, bool includeTypeParameters = false, bool includeReadOnly = false)
        {
            if (document == null || category == null)
            {
                return null;
            }

            List<string> names = GetParameters(GetCategoryElements(document, category), includeTypeParameters)
                .Where(p => p.Definition.ParameterType == ParameterType && (includeReadOnly || !p.IsReadOnly))
                .Select(p => p.Definition.Name).ToList();

            bool newParameter = !string.IsNullOrWhiteSpace(parameterName) && !names.Contains(parameterName);
            if (newParameter)
            {
                names.Insert(0, parameterName);
            }

            string name = SelectName(names, parameterName, caption, width, height);
            if (name != null && newParameter && name == parameterName)
            {
                CategorySet categories = new CategorySet();
                categories.Insert(category);
                Dictionary<string, SharedParameters.Definition> definitions = new Dictionary<string, SharedParameters.Definition>();
                definitions[name] = new SharedParameters.Definition(name, ParameterType, categories);
                SharedParameters.CreateSharedParametersNew(document, tools4RevitSharedFile, ConfigAppDomain.GetComponentDisplayName(), definitions, false, true);
            }
            return name;
        }

        /// <summary>
        /// Asks for a writable text instance parameter of the category, offering parameterName first.
        /// </summary>
        public static string GetTextParameter(Document document, Category category, string parameterName, string caption)
        {
            return GetParameter(document, category, parameterName, ParameterType.Text, caption);
        }

        /// <summary>
        /// Asks for a writable parameter of the type, of the category's elements or of their types. Null when the
        /// user cancels or the category has none.
        /// </summary>
        public static string GetAllVisibleNotReadOnlyParameters(Document document, Category category, string parameterName, ParameterType parameterType, string caption)
        {
            if (document == null || category == null)
            {
                return null;
            }

            List<string> names = GetParameters(GetCategoryElements(document, category), true)
                .Where(p => p.Definition.ParameterType == parameterType && !p.IsReadOnly)
                .Select(p => p.Definition.Name).ToList();
            return SelectName(names, parameterName, caption, 0, 0);
        }

        /// <summary>
        /// The visible parameters of the type on the category's elements, by name: built-in ones only with
        /// includeBuiltIn, the room finishes only with includeRoomFinishes.
        /// </summary>
        public static Dictionary<string, ParameterInfo> GetAllVisibleInstanceParameters(Document document, Category category, ParameterType parameterType,
            bool includeTypeParameters, bool includeBuiltIn, bool includeRoomFinishes)
        {
            BuiltInParameter[] roomFinishes = { BuiltInParameter.ROOM_FINISH_BASE, BuiltInParameter.ROOM_FINISH_CEILING,
                                                BuiltInParameter.ROOM_FINISH_FLOOR, BuiltInParameter.ROOM_FINISH_WALL };
            Dictionary<string, ParameterInfo> result = new Dictionary<string, ParameterInfo>();
            foreach (var pair in GetParameterPairs(GetCategoryElements(document, category), includeTypeParameters))
            {
                Parameter parameter = pair.Key;
                BuiltInParameter builtIn = (parameter.Definition as InternalDefinition)?.BuiltInParameter ?? BuiltInParameter.INVALID;
                if (parameter.Definition.ParameterType != parameterType
                    || (!includeBuiltIn && builtIn != BuiltInParameter.INVALID)
                    || (!includeRoomFinishes && roomFinishes.Contains(builtIn)))
                {
                    continue;
                }
                result[parameter.Definition.Name] = new ParameterInfo(parameter, pair.Value);
            }
            return result;
        }

        /// <summary>
        /// The visible parameters of the storage type on the category's elements (and with includeTypeParameters
        /// on their types), by name.
        /// </summary>
        public static Dictionary<string, ParameterInfo> GetAllVisibleParametersInfoForCalculateValue(Document document, Category category, StorageType storageType, bool includeTypeParameters)
        {
            return GetAllVisibleParametersInfoForCalculateValue(GetCategoryElements(document, category), storageType, includeTypeParameters);
        }

        /// <summary>
        /// The visible parameters of the storage type on the elements (and with includeTypeParameters on their
        /// types), by name; the first element that has a name gives its parameter.
        /// </summary>
        public static Dictionary<string, ParameterInfo> GetAllVisibleParametersInfoForCalculateValue(List<Element> elements, StorageType storageType, bool includeTypeParameters)
        {
            Dictionary<string, ParameterInfo> result = new Dictionary<string, ParameterInfo>();
            foreach (var pair in GetParameterPairs(elements, includeTypeParameters).Where(p => p.Key.StorageType == storageType))
            {
                result[pair.Key.Definition.Name] = new ParameterInfo(pair.Key, pair.Value);
            }
            return result;
        }

        /// <summary>
        /// A double click on a row of a parameter list picks that row: its form closes with OK.
        /// </summary>
        public static void FormShowData_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            Form form = sender as Form ?? (sender as Control)?.FindForm();
            if (form != null && e.RowIndex >= 0)
            {
                form.DialogResult = DialogResult.OK;
            }
        }

        private static List<Element> GetCategoryElements(Document document, Category category)
        {
            if (document == null || category == null)
            {
                return new List<Element>();
            }
            return new FilteredElementCollector(document).OfCategoryId(category.Id).WhereElementIsNotElementType().ToElements().ToList();
        }

        private static List<Parameter> GetParameters(List<Element> elements, bool includeTypeParameters)
        {
            return GetParameterPairs(elements, includeTypeParameters).Select(p => p.Key).ToList();
        }

        /// <summary>
        /// Each visible parameter name once, sorted, with whether it is the element's own (instance) parameter; an
        /// instance parameter wins over a type parameter of the same name.
        /// </summary>
        private static List<KeyValuePair<Parameter, bool>> GetParameterPairs(List<Element> elements, bool includeTypeParameters)
        {
            Dictionary<string, KeyValuePair<Parameter, bool>> found = new Dictionary<string, KeyValuePair<Parameter, bool>>();
            if (elements == null)
            {
                return new List<KeyValuePair<Parameter, bool>>();
            }

            foreach (Element element in elements.Where(e => e != null))
            {
                AddParameters(found, element, true);
            }
            if (includeTypeParameters)
            {
                foreach (Element type in elements.Where(e => e != null).Select(e => e.Document.GetElement(e.GetTypeId())).Where(t => t != null))
                {
                    AddParameters(found, type, false);
                }
            }
            return found.OrderBy(p => p.Key).Select(p => p.Value).ToList();
        }

        private static void AddParameters(Dictionary<string, KeyValuePair<Parameter, bool>> found, Element element, bool instance)
        {
            foreach (Parameter parameter in element.Parameters)
            {
                if (parameter.Definition != null && !ParameterUtils.IsParameterHidden(parameter.Definition) && !found.ContainsKey(parameter.Definition.Name))
                {
                    found[parameter.Definition.Name] = new KeyValuePair<Parameter, bool>(parameter, instance);
                }
            }
        }

        /// <summary>
        /// Shows the names in a list with parameterName selected; the picked name, or null.
        /// </summary>
        private static string SelectName(List<string> names, string parameterName, string caption, int width, int height)
        {
            if (names == null || names.Count == 0)
            {
                return null;
            }

            DataTable table = new DataTable();
            table.Columns.Add(ColumnParameterName, typeof(string));
            foreach (string name in names)
            {
                table.Rows.Add(name);
            }

            string message = string.IsNullOrWhiteSpace(caption) ? Localization.GetString("globalCaptionSelectParameter") : caption;
            using (FormShowData form = new FormShowData(table.DefaultView, message, DataGridViewSelectionMode.FullRowSelect, true))
            {
                if (width > 0 && height > 0)
                {
                    form.Size = new System.Drawing.Size(width, height);
                }
                form.dataGrid.MultiSelect = false;
                form.dataGrid.CellDoubleClick += FormShowData_CellDoubleClick;
                form.dataGrid.DataBindingComplete += (s, e) =>
                {
                    int index = names.IndexOf(parameterName);
                    if (index >= 0 && index < form.dataGrid.Rows.Count)
                    {
                        form.dataGrid.ClearSelection();
                        form.dataGrid.Rows[index].Selected = true;
                        form.dataGrid.CurrentCell = form.dataGrid.Rows[index].Cells[0];
                    }
                };

                if (form.ShowDialog() == DialogResult.OK && form.dataGrid.SelectedRows.Count > 0)
                {
                    return form.dataGrid.SelectedRows[0].Cells[ColumnParameterName].Value as string;
                }
            }
            return null;
        }
    }
}
