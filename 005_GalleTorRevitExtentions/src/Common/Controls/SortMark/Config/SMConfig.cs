using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls;
using GalleTor.Revit.Extentions.Utilities;
using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Config
{
    /// <summary>
    /// One Sort &amp; Mark configuration of a category: how elements are grouped, numbered, sub-numbered and
    /// sorted, and how the mark is built. Saved as an XML file by SMConfigRepository.
    /// </summary>
    [Serializable]
    public class SMConfig
    {
        /// <summary>
        /// The text parameter on each element that keeps the keys and numbers of the last run (SMElementData).
        /// </summary>
        public static string ElementDataParameterName = "BID_SortMarkData";

        public int CategoryId;
        public string CategoryName;
        public string ConfigurationName = "";
        public string ConfigurationGUID = Guid.NewGuid().ToString();

        public bool EnableSubNumbering;
        public bool DescendingSort;
        public bool NonCompactSorting;
        public bool UseProjectUnitRounding;
        public bool DoNotNumberTheOnlyItemInGroup;
        public bool DoNotSubNumberTheOnlyItemInGroup;

        /// <summary>
        /// Sort values of double parameters closer than this to the first value of their run are sorted as
        /// equal (0: exact values).
        /// </summary>
        public double Toleration;

        public SMParameters ParamsGroupBy = new SMParameters();
        public SMParameters ParamsNumberBy = new SMParameters();
        public SMParameters ParamsSubNumberBy = new SMParameters();
        public SMParameters ParamsSortBy = new SMParameters();
        public SMMark Mark = new SMMark();
        public SMEnums Enums = new SMEnums();

        [XmlIgnore]
        public SMPredefinedParameters PredefinedParameters = new SMPredefinedParameters();

        /// <summary>
        /// The model lines picked for "By Model Lines", in pick order; null until picked.
        /// </summary>
        [XmlIgnore]
        public List<Element> SortCurves;

        private bool _enableEnums;
        private bool _sortByLines;
        private UIApplication _uiApp;

        public SMConfig() { }

        /// <summary>
        /// A new configuration numbers every element on its own and marks it with that number.
        /// </summary>
        public SMConfig(Category category, string parameterName)
            : this()
        {
            CategoryId = category.Id.IntegerValue;
            CategoryName = category.Name;
            PredefinedParameters.ParameterSortMark.InternalName = parameterName;
            ParamsNumberBy.Add(PredefinedParameters.ParameterElementUniqueId);
            Mark.Add(new SMMarkPart(PredefinedParameters.ParameterSortMarkNumber, 0, 1, "", "", false));
        }

        /// <summary>
        /// Turning the enums on creates the default mark tables when the configuration has none.
        /// </summary>
        public bool EnableEnums
        {
            get { return _enableEnums; }
            set
            {
                _enableEnums = value;
                if (value && (Enums == null || Enums.Count == 0))
                    Enums = new SMEnums(this);
            }
        }

        #region Methods

        /// <summary>
        /// Keeps the application for picking sort curves and takes the category's name from the model.
        /// </summary>
        public void SetData(UIApplication uiApp)
        {
            _uiApp = uiApp;
            if (uiApp != null && uiApp.ActiveUIDocument != null)
            {
                Category category = uiApp.ActiveUIDocument.Document.Settings.Categories[(BuiltInCategory)CategoryId];
                if (category != null)
                    CategoryName = category.Name;
            }
        }

        public void SetSortByLines(bool sortByLines)
        {
            _sortByLines = sortByLines;
        }

        public void FixAndRemoveNonAvailableParams(SMParameters parameters)
        {
            ParamsGroupBy.FixAndRemoveNonAvailable(AvailableParametersForGroupBy(parameters));
            ParamsNumberBy.FixAndRemoveNonAvailable(AvailableParametersForNumberBy(parameters));
            ParamsSubNumberBy.FixAndRemoveNonAvailable(AvailableParametersForNumberBy(parameters));
            ParamsSortBy.FixAndRemoveNonAvailable(AvailableParametersForSortBy(parameters));
            Mark.FixAndRemoveNonAvailable(AvailableParametersForMark(parameters, false));
        }

        /// <summary>
        /// The elements' parameters and the level values.
        /// </summary>
        public SMParameters AvailableParametersForGroupBy(SMParameters parameters)
        {
            SMParameters result = new SMParameters();
            result.AddRangeIfNotContains(parameters);
            result.AddIfNotContains(PredefinedParameters.ParameterLevelName);
            result.AddIfNotContains(PredefinedParameters.ParameterLevelNumber);
            result.AddIfNotContains(PredefinedParameters.ParameterLevelElevation);
            result.AddIfNotContains(PredefinedParameters.ParameterHostLevel);
            return result;
        }

        /// <summary>
        /// As for grouping, and the unique id, which gives every element its own number.
        /// </summary>
        public SMParameters AvailableParametersForNumberBy(SMParameters parameters)
        {
            SMParameters result = AvailableParametersForGroupBy(parameters);
            result.AddIfNotContains(PredefinedParameters.ParameterElementUniqueId);
            return result;
        }

        /// <summary>
        /// As for numbering, and the positions; the model lines only when sorting by lines is on.
        /// </summary>
        public SMParameters AvailableParametersForSortBy(SMParameters parameters)
        {
            SMParameters result = AvailableParametersForNumberBy(parameters);
            result.AddIfNotContains(PredefinedParameters.ParameterPositionX);
            result.AddIfNotContains(PredefinedParameters.ParameterPositionY);
            result.AddIfNotContains(PredefinedParameters.ParameterPositionZ);
            result.AddIfNotContains(PredefinedParameters.ParameterPositionMinusX);
            result.AddIfNotContains(PredefinedParameters.ParameterPositionMinusY);
            result.AddIfNotContains(PredefinedParameters.ParameterPositionMinusZ);
            if (_sortByLines)
                result.AddIfNotContains(PredefinedParameters.ParameterByModelLines);
            return result;
        }

        /// <summary>
        /// The numbers first, then either the parameters the rules use (onlyUsed) or every parameter
        /// available for numbering.
        /// </summary>
        public SMParameters AvailableParametersForMark(SMParameters parameters, bool onlyUsed)
        {
            SMParameters result = new SMParameters();
            result.Add(PredefinedParameters.ParameterSortMarkNumber);
            if (EnableSubNumbering)
                result.AddIfNotContains(PredefinedParameters.ParameterSortMarkSubNumber);
            if (onlyUsed)
            {
                result.AddRangeIfNotContains(ParamsGroupBy);
                result.AddRangeIfNotContains(ParamsNumberBy);
                if (EnableSubNumbering)
                    result.AddRangeIfNotContains(ParamsSubNumberBy);
                result.AddRangeIfNotContains(ParamsSortBy);
            }
            else
            {
                result.AddRangeIfNotContains(AvailableParametersForNumberBy(parameters));
            }
            return result;
        }

        /// <summary>
        /// Shows the toleration in the collector and takes back what the user types there.
        /// </summary>
        public void SetTolerationText(ref SMParameterCollector collector)
        {
            collector.TolerationTextChanged = null;
            collector.TolerationText = Toleration.ToString(CultureInfo.InvariantCulture);
            collector.TolerationTextChanged = SetToleration;
        }

        private void SetToleration(string text)
        {
            double value;
            if (double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= 0)
                Toleration = value;
        }

        /// <summary>
        /// The built-in parameters the enum marks are configured for.
        /// </summary>
        public SMParameters GetBuildInParameters()
        {
            SMParameters result = new SMParameters();
            result.Add(PredefinedParameters.ParameterStructuralMaterialType);
            result.Add(PredefinedParameters.ParameterStructuralUsage);
            return result;
        }

        public bool IsConfigurableParameter(SMParameter param)
        {
            return EnableEnums && Enums != null && Enums.ContainsKey(param.ID());
        }

        /// <summary>
        /// The user picks the model lines one after another and ends with Escape; the elements to sort are
        /// selected meanwhile so they can be seen.
        /// </summary>
        public void PickSortCurves(List<Element> elements)
        {
            SortCurves = new List<Element>();
            if (_uiApp == null || _uiApp.ActiveUIDocument == null)
                return;

            UIDocument uiDocument = _uiApp.ActiveUIDocument;
            uiDocument.Selection.SetElementIds(elements.Select(x => x.Id).ToList());
            while (true)
            {
                try
                {
                    Reference reference = uiDocument.Selection.PickObject(ObjectType.Element, Localization.GetString("SortMark_PickSortCurves", "Pick the model lines in sort order, Esc to finish"));
                    Element element = uiDocument.Document.GetElement(reference);
                    if (element != null && element.Location is LocationCurve && !SortCurves.Any(x => x.Id == element.Id))
                        SortCurves.Add(element);
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The distance along the picked lines, taken one after another, to the point nearest the element's
        /// location (point, or start of its curve); null without lines or location.
        /// </summary>
        public object GetPickSortCurvesDataMark(Element element)
        {
            if (SortCurves == null || SortCurves.Count == 0 || element.Location == null)
                return null;

            XYZ point = null;
            if (element.Location is LocationPoint)
                point = ((LocationPoint)element.Location).Point;
            else if (element.Location is LocationCurve)
                point = ((LocationCurve)element.Location).Curve.GetEndPoint(0);
            if (point == null)
                return null;

            double start = 0;
            double nearest = double.MaxValue;
            object station = null;
            foreach (Element curveElement in SortCurves)
            {
                Curve curve = ((LocationCurve)curveElement.Location).Curve;
                IntersectionResult result = curve.Project(point);
                if (result != null && result.Distance < nearest)
                {
                    nearest = result.Distance;
                    station = Math.Round(start + curve.ComputeNormalizedParameter(result.Parameter) * curve.Length, 5);
                }
                start += curve.Length;
            }
            return station;
        }

        /// <summary>
        /// With a toleration, each double sort column is snapped in runs: a value within the toleration of
        /// the first value of its run takes that value, so the next sort parameter decides between them.
        /// </summary>
        public void CorrectTableData(ref DataTable table, SMParameters sortParameters)
        {
            if (Toleration <= 0)
                return;

            foreach (SMParameter parameter in sortParameters)
            {
                if (parameter.DisplayType != SMParameter.ParameterStorageType.Double)
                    continue;

                string column = parameter.ID().Value;
                List<DataRow> rows = table.Rows.Cast<DataRow>().Where(x => !(x[column] is DBNull)).OrderBy(x => (double)x[column]).ToList();
                double? runStart = null;
                foreach (DataRow row in rows)
                {
                    double value = (double)row[column];
                    if (runStart == null || value - runStart.Value > Toleration)
                        runStart = value;
                    else
                        row[column] = runStart.Value;
                }
            }
        }

        public void Save(string path)
        {
            ApplicationData.SerializeXmlWithPath(this, path);
        }

        public string GetConfigurationFileName()
        {
            return GetConfigurationFileName(ConfigurationName);
        }

        public string GetConfigurationFileName(string configurationName)
        {
            return configurationName + ".xml";
        }

        #endregion
    }
}
