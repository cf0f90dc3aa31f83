using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.Revit.UnitUtilities;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.Common.Openings
{
    /// <summary>
    /// Structural openings for doors and windows: their sizes (Width and Height, of the instance or else of its
    /// type), the walls they need an opening in, and the opening types of a size.
    /// </summary>
    public static class CommonOpening
    {
        static readonly BuiltInParameter[] WidthParameters = { BuiltInParameter.CASEWORK_WIDTH, BuiltInParameter.FAMILY_WIDTH_PARAM };
        static readonly BuiltInParameter[] HeightParameters = { BuiltInParameter.CASEWORK_HEIGHT, BuiltInParameter.FAMILY_HEIGHT_PARAM };

        // The element's first parameter of the list (or of the name, as Revit shows them), else its type's.
        static Parameter GetSizeParameter(Element element, BuiltInParameter[] parameters)
        {
            foreach (var p in parameters)
            {
                var parameter = element.get_Parameter(p);
                if (parameter != null)
                    return parameter;
            }
            var named = element.LookupParameter(parameters == WidthParameters ? "Width" : "Height");
            if (named != null)
                return named;
            var type = element.Document.GetElement(element.GetTypeId());
            if (type != null && type != element)
                return GetSizeParameter(type, parameters);
            return null;
        }

        /// <summary>Removes the doors and windows nested in another family.</summary>
        public static void FilterOutNestedWindows(List<Element> windows)
        {
            windows.RemoveAll(w => w is FamilyInstance && (w as FamilyInstance).SuperComponent != null);
        }

        /// <summary>The thickness of the MEP element's insulation, in internal units; 0 without insulation.</summary>
        public static void GetInsullationThicknessApiUnits(Element element, out double thickness)
        {
            thickness = 0;
            var parameter = element.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS) ?? element.LookupParameter("Insulation Thickness");
            if (parameter != null && parameter.HasValue)
                thickness = parameter.AsDouble();
        }

        /// <summary>True when the element (or its type) has a width and a height above zero.</summary>
        public static bool HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(Element element)
        {
            var width = GetSizeParameter(element, WidthParameters);
            var height = GetSizeParameter(element, HeightParameters);
            return width != null && height != null && width.AsDouble() > 0 && height.AsDouble() > 0;
        }

        /// <summary>The element's width and height in the document's length display unit; left as given when it has none.</summary>
        public static void GetDimensions(Element element, ref double width, ref double height, Document document)
        {
            var w = GetSizeParameter(element, WidthParameters);
            var h = GetSizeParameter(element, HeightParameters);
            if (w != null)
                width = MyUnit.CovertFromAPI(document, UnitType.UT_Length, w.AsDouble());
            if (h != null)
                height = MyUnit.CovertFromAPI(document, UnitType.UT_Length, h.AsDouble());
        }

        /// <summary>True when the family type carries the size (Width and Height are type parameters).</summary>
        public static bool IsDimensionsTypeParam(FamilySymbol symbol)
        {
            return WidthParameters.Any(p => symbol.get_Parameter(p) != null) && HeightParameters.Any(p => symbol.get_Parameter(p) != null);
        }

        /// <summary>True when the two elements (or types) have the same width and height.</summary>
        public static bool IsDimensionsEqual(Element element1, Element element2)
        {
            double w1 = 0, h1 = 0, w2 = 0, h2 = 0;
            GetDimensions(element1, ref w1, ref h1, element1.Document);
            GetDimensions(element2, ref w2, ref h2, element1.Document);
            return DoubleUtilities.IsDoublesEqual(w1, w2) && DoubleUtilities.IsDoublesEqual(h1, h2);
        }

        /// <summary>The type of the family with this width and height (display units); null when it has none.</summary>
        public static FamilySymbol FindFamilySymbolInFamily(Family family, double width, double height, Document document)
        {
            foreach (var id in family.GetFamilySymbolIds())
            {
                var symbol = document.GetElement(id) as FamilySymbol;
                if (symbol == null)
                    continue;
                double w = 0, h = 0;
                GetDimensions(symbol, ref w, ref h, document);
                if (DoubleUtilities.IsDoublesEqual(w, width) && DoubleUtilities.IsDoublesEqual(h, height))
                    return symbol;
            }
            return null;
        }

        /// <summary>
        /// A new type of the symbol's family for the window's size (display units), named "width x height" after
        /// the prefix when one is given; its name goes into typeName and the type into newSymbol.
        /// </summary>
        public static void CreateNewType(Document document, FamilySymbol symbol, string prefix, ref string typeName, Element window, double width, double height, ref FamilySymbol newSymbol)
        {
            string name = (string.IsNullOrEmpty(prefix) ? "" : prefix + " ") + width.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)
                + " x " + height.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            var existing = symbol.Family.GetFamilySymbolIds().Select(id => document.GetElement(id)).FirstOrDefault(e => e.Name == name) as FamilySymbol;
            newSymbol = existing ?? symbol.Duplicate(name) as FamilySymbol;
            if (newSymbol == null)
                return;
            typeName = name;
            GetSizeParameter(newSymbol, WidthParameters)?.Set(MyUnit.CovertToAPI(width, document, UnitType.UT_Length));
            GetSizeParameter(newSymbol, HeightParameters)?.Set(MyUnit.CovertToAPI(height, document, UnitType.UT_Length));
        }

        /// <summary>Turns the opening to face the way the wall does.</summary>
        public static void FlipFacingIfNeeded(FamilyInstance opening, Wall wall)
        {
            if (opening != null && wall != null && opening.FacingOrientation.DotProduct(wall.Orientation) < 0)
                opening.flipFacing();
        }

        /// <summary>True for a basic wall (not a curtain or stacked wall) along a line.</summary>
        public static bool IsWallValid(Wall wall)
        {
            return wall.WallType != null && wall.WallType.Kind == WallKind.Basic && (wall.Location as LocationCurve)?.Curve is Line;
        }

        /// <summary>The walls that run along the window (their faces parallel to its facing), its host among them.</summary>
        public static List<Wall> GetValidWallsForLocalWindow(List<Wall> walls, Element window)
        {
            var instance = window as FamilyInstance;
            return walls.Where(w => instance == null || IsParallel(w.Orientation, instance.FacingOrientation)).ToList();
        }

        /// <summary>The walls that run along the linked window (its facing taken through the link's transform).</summary>
        public static List<Wall> GetValidWallsForLinkedWindow(List<Wall> walls, Instance linkInstance, Element window)
        {
            var instance = window as FamilyInstance;
            if (instance == null)
                return walls;
            XYZ facing = linkInstance.GetTransform().OfVector(instance.FacingOrientation);
            return walls.Where(w => IsParallel(w.Orientation, facing)).ToList();
        }

        static bool IsParallel(XYZ a, XYZ b)
        {
            return a.Normalize().CrossProduct(b.Normalize()).GetLength() < 1e-6;
        }

        /// <summary>True when one of the elements is an opening of the window's size hosted by the wall.</summary>
        public static bool CheckIfExistsGoodOpening(Element window, Wall wall, List<Element> elements)
        {
            return elements.Any(e => e.Id != window.Id && e is FamilyInstance && (e as FamilyInstance).Host != null
                && (e as FamilyInstance).Host.Id == wall.Id && IsDimensionsEqual(e, window));
        }

        /// <summary>True when one of the openings has the window's size.</summary>
        public static bool CheckIfExistsGoodOpening(Element window, List<Element> openings)
        {
            return openings.Any(o => IsDimensionsEqual(o, window));
        }
    }
}
