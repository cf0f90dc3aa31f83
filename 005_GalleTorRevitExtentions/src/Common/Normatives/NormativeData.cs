using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.DataReader;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Normatives
{
    /// <summary>
    /// The normative parameters of a category: those listed in the library's Normatives/&lt;category&gt;.xml
    /// (a list of GeneralParameterItem). ManageData shows them to be edited and completed, then gives the
    /// elements the parameters, named with the prefix, and their values.
    /// </summary>
    public class NormativeData
    {
        readonly UIApplication _uiApp;
        readonly string _libraryLocation;

        public int CategoryId;
        public List<Element> Elements;

        public NormativeData(UIApplication uiApp, string libraryLocation)
        {
            _uiApp = uiApp;
            _libraryLocation = libraryLocation;
        }

        /// <summary>
        /// Succeeded once the parameters are made and written, in the transaction open in the document; Cancelled
        /// when the user cancels.
        /// </summary>
        public Result ManageData(string prefix, string title)
        {
            string file = Path.Combine(_libraryLocation, GlobalConstantsBid.Global_Normatives, (BuiltInCategory)CategoryId + ".xml");
            var items = ApplicationData.DeserializeXmlFromPath(typeof(List<GeneralParameterItem>), file) as List<GeneralParameterItem>;
            using (var form = new GeneralParameterCreatorForm(_uiApp, title, Elements) { Prefix = prefix, Items = items ?? new List<GeneralParameterItem>() })
                return form.ShowDialog() == DialogResult.OK ? Result.Succeeded : Result.Cancelled;
        }

        /// <summary>
        /// Defines the parameters (prefix and name) in the general shared parameter file, binds them to the
        /// elements' categories that allow it and writes each value given to the elements, or to their types for
        /// a type parameter. Needs an open transaction; false when no category could take the parameters.
        /// </summary>
        public static bool CreateParameters(Document document, List<Element> elements, List<GeneralParameterItem> items, string prefix)
        {
            var categories = new CategorySet();
            foreach (Element element in elements.Where(e => e != null && e.Category != null && e.Category.AllowsBoundParameters))
                categories.Insert(element.Category);
            if (categories.IsEmpty)
                return false;

            var definitions = new Dictionary<string, SharedParameters.Definition>();
            foreach (GeneralParameterItem item in items)
                definitions[prefix + item.Name] = new SharedParameters.Definition(prefix + item.Name, item.ParameterType, categories, BuiltInParameterGroup.PG_DATA, true, !item.Instance);
            SharedParameters.CreateSharedParametersNew(document, RoomSpaceGlobalParameters.ProjectSharedParametersFile, RoomSpaceGlobalParameters.ProjectSharedParametersGroupName, definitions, false);

            foreach (GeneralParameterItem item in items.Where(i => !string.IsNullOrWhiteSpace(i.Value)))
            {
                IEnumerable<Element> targets = item.Instance ? elements
                    : elements.Select(e => e.GetTypeId()).Distinct().Select(id => document.GetElement(id)).Where(t => t != null);
                foreach (Element target in targets)
                {
                    Parameter parameter = target.LookupParameter(prefix + item.Name);
                    if (parameter != null && !parameter.IsReadOnly)
                        SetValue(document, parameter, item);
                }
            }
            return true;
        }

        // Numbers with a unit are read in the document's display units; a value that does not read is not written.
        static void SetValue(Document document, Parameter parameter, GeneralParameterItem item)
        {
            string text = item.Value.Trim();
            int integer;
            double number;
            switch (parameter.StorageType)
            {
                case StorageType.String:
                    parameter.Set(text);
                    break;
                case StorageType.Integer:
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integer))
                        parameter.Set(integer);
                    break;
                case StorageType.Double:
                    UnitType unitType = UnitTypeEnumerator.GetUnitType(item.ParameterType);
                    if (unitType != UnitType.UT_Undefined
                        ? UnitFormatUtils.TryParse(document.GetUnits(), unitType, text.Replace(',', '.'), out number)
                        : double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        parameter.Set(number);
                    break;
            }
        }
    }
}
