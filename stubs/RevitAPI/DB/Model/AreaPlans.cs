// Stand-in for the Revit API (ViewPlan with GenLevel and AreaScheme, AreaScheme, ViewType, View.ViewType,
// Creation.Document.NewAreaBoundaryLine and NewModelCurve): plan views of a level; an area plan shows an area scheme,
// and its area boundary lines are model curves of the Area Boundary category that lie on the plan's level.
using System;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType { Undefined = 0, FloorPlan = 1, CeilingPlan = 2, ThreeD = 4, Schedule = 5, AreaPlan = 116 }

    public partial class View
    {
        public ViewType ViewType => this is ViewPlan plan ? plan.planType : this is View3D ? ViewType.ThreeD : this is ViewSchedule ? ViewType.Schedule : ViewType.Undefined;
    }

    public class AreaScheme : Element { }

    // A floor plan unless the model file says otherwise; an area plan names its scheme.
    public class ViewPlan : View
    {
        internal ViewType planType = ViewType.FloorPlan;
        internal ElementId areaSchemeId = ElementId.InvalidElementId;

        public Level GenLevel => Document?.GetElement(LevelId) as Level;
        public AreaScheme AreaScheme => Document?.GetElement(areaSchemeId) as AreaScheme;

        internal override void Save(XElement x)
        {
            base.Save(x);
            x.SetAttributeValue("viewType", planType);
            if (areaSchemeId != ElementId.InvalidElementId) x.SetAttributeValue("areaScheme", areaSchemeId.IntegerValue);
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            planType = (ViewType)Enum.Parse(typeof(ViewType), (string)x.Attribute("viewType") ?? "FloorPlan");
            areaSchemeId = new ElementId((int?)x.Attribute("areaScheme") ?? -1);
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        // The curve must lie in the sketch plane.
        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane)
        {
            if (geometryCurve == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("geometryCurve");
            if (sketchPlane == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("sketchPlane");
            Plane plane = sketchPlane.GetPlane();
            foreach (double t in new[] { 0, 0.5, 1 })
                if (Math.Abs(plane.Normal.DotProduct(geometryCurve.Evaluate(t, true) - plane.Origin)) > GeometryTolerance.Vertex)
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The curve does not lie in the sketch plane.");
            var mc = document.Add(geometryCurve is Arc ? new ModelArc() : (ModelCurve)new ModelLine());
            mc.categoryId = BuiltInCategory.OST_Lines;
            mc.Location = new LocationCurve(geometryCurve.Clone());
            return mc;
        }

        // Area boundary lines are drawn in area plans, on the plan's level.
        public ModelCurve NewAreaBoundaryLine(SketchPlane sketchPlane, Curve geometryCurve, ViewPlan areaView)
        {
            if (areaView == null || areaView.ViewType != ViewType.AreaPlan)
                throw new Autodesk.Revit.Exceptions.ArgumentException("areaView is not an area plan.");
            var mc = NewModelCurve(geometryCurve, sketchPlane);
            mc.categoryId = BuiltInCategory.OST_AreaSchemeLines;
            mc.LevelId = areaView.LevelId;
            return mc;
        }
    }
}
