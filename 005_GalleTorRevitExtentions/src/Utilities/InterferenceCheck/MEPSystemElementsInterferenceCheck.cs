using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.Geometry;
using GalleTor.Revit.Extentions.Common.RulesConfiguration;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.Utilities.InterferenceCheck.Controllers;
using GalleTor.Revit.Extentions.Utilities.InterferenceCheck.Enums;

namespace GalleTor.Revit.Extentions.Utilities.InterferenceCheck
{
    /// <summary>
    /// Runs the controller's active rules on the project: each element of a rule's category whose location fits the
    /// rule is checked, with its own solid or the rule's shape around its location, against the elements of the
    /// related category (of any other category for "all"). The elements with hits are kept with their hits and spaces.
    /// </summary>
    public class MEPSystemElementsInterferenceCheck
    {
        private readonly Document _document;

        public InterferenceCheckController InterferenceController;

        /// <summary>Each checked element that hits something, with the elements it hits.</summary>
        public Dictionary<Element, List<Element>> ElementsDictionary = new Dictionary<Element, List<Element>>();

        /// <summary>The id of the space (or room) of each checked element with hits, by the element's id.</summary>
        public Dictionary<int, int> ElementSpaceDictionary = new Dictionary<int, int>();

        public MEPSystemElementsInterferenceCheck(UIApplication uiApp)
        {
            _document = uiApp.ActiveUIDocument.Document;
        }

        public void RunInterferenceCheck1()
        {
            ElementsDictionary.Clear();
            ElementSpaceDictionary.Clear();
            DataTable rules = InterferenceController.RulesConfiguration.Data.Tables[RuleParameterConfigurationController.Data_FieldName];
            foreach (DataRow rule in rules.Rows)
            {
                if (!(rule[InterferenceCheckConstants.Active_FieldName] is bool) || !(bool)rule[InterferenceCheckConstants.Active_FieldName]
                    || !(rule[InterferenceCheckConstants.RelatedCategory_FieldName] is int))
                    continue;
                string key = rule[InterferenceCheckConstants.Guid_FieldName].ToString();
                BuiltInCategory category = (BuiltInCategory)(int)rule[InterferenceCheckConstants.RelatedCategory_FieldName];
                int relatedCategory = rule[InterferenceCheckConstants.RelatedCategory1_FieldName] is int ? (int)rule[InterferenceCheckConstants.RelatedCategory1_FieldName] : 0;

                foreach (Element element in new FilteredElementCollector(_document).OfCategory(category).WhereElementIsNotElementType().ToElements())
                {
                    if (!InterferenceController.CheckLocation(key, element))
                        continue;
                    ElementFilter filter = GetFilter(key, element);
                    if (filter == null)
                        continue;
                    FilteredElementCollector collector = new FilteredElementCollector(_document).WhereElementIsNotElementType()
                        .Excluding(new List<ElementId> { element.Id });
                    if (relatedCategory != 0)
                        collector = collector.OfCategory((BuiltInCategory)relatedCategory);
                    List<Element> hits = collector.WherePasses(filter).Where(e => e.Category != null && e.Category.Id.IntegerValue != (int)category && !(e is SpatialElement)).ToList();
                    if (hits.Count == 0)
                        continue;
                    if (!ElementsDictionary.ContainsKey(element))
                        ElementsDictionary.Add(element, new List<Element>());
                    ElementsDictionary[element].AddRange(hits.Where(h => !ElementsDictionary[element].Any(x => x.Id == h.Id)));
                    SpatialElement space = ElementInfoCS.GetSpatialElement(element, false);
                    if (space != null)
                        ElementSpaceDictionary[element.Id.IntegerValue] = space.Id.IntegerValue;
                }
            }
        }

        /// <summary>
        /// The element's own solid, or a solid of the rule's shape: a prism (width along X, depth along Y, height along
        /// Z) or a cylinder centred on the location point, or a cylinder of the radius along the location line.
        /// Null for a shape of no size.
        /// </summary>
        private ElementFilter GetFilter(string key, Element element)
        {
            SolidProfileShape shape = InterferenceController.GetShape(key);
            if (shape == SolidProfileShape.ElementSolid)
                return new ElementIntersectsElementFilter(element);

            RuleParameterSet parameters = InterferenceController.GetRuleParameterSet(key) ?? new RuleParameterSet();
            double width = parameters.GetValueDouble1(InterferenceCheckConstants.Width_ParameterName, 0);
            double height = parameters.GetValueDouble1(InterferenceCheckConstants.Height_ParameterName, 0);
            double depth = parameters.GetValueDouble1(InterferenceCheckConstants.Depth_ParameterName, 0);
            double radius = parameters.GetValueDouble1(InterferenceCheckConstants.Radius_ParameterName, 0);
            Solid solid = null;
            if (shape == SolidProfileShape.Prism && width > 0 && height > 0 && depth > 0)
            {
                XYZ point = LocationUtils.GetLocationPointPoint(element);
                XYZ bottom = point - XYZ.BasisZ * (height / 2);
                XYZ[] corners =
                {
                    bottom + new XYZ(-width / 2, -depth / 2, 0), bottom + new XYZ(width / 2, -depth / 2, 0),
                    bottom + new XYZ(width / 2, depth / 2, 0), bottom + new XYZ(-width / 2, depth / 2, 0)
                };
                CurveLoop loop = new CurveLoop();
                for (int i = 0; i < 4; i++)
                    loop.Append(Line.CreateBound(corners[i], corners[(i + 1) % 4]));
                solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisZ, height);
            }
            else if (shape == SolidProfileShape.Cilinder && radius > 0)
            {
                Line line = LocationUtils.GetLocationCurveCurve(element) as Line;
                if (line != null && InterferenceController.GetInsertFamilyType(key) == InsertFamilyType.Line)
                    solid = Cylinder(line.GetEndPoint(0), line.Direction, radius, line.Length);
                else if (height > 0)
                    solid = Cylinder(LocationUtils.GetLocationPointPoint(element) - XYZ.BasisZ * (height / 2), XYZ.BasisZ, radius, height);
            }
            return solid == null ? null : new ElementIntersectsSolidFilter(solid);
        }

        private static Solid Cylinder(XYZ start, XYZ direction, double radius, double length)
        {
            Plane plane = Plane.CreateByNormalAndOrigin(direction, start);
            CurveLoop loop = new CurveLoop();
            loop.Append(Arc.Create(plane, radius, 0, Math.PI));
            loop.Append(Arc.Create(plane, radius, Math.PI, 2 * Math.PI));
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, direction, length);
        }
    }
}
