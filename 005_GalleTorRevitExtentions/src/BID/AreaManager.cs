using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.BID
{
    /// <summary>
    /// Area boundaries from rooms: the boundary of a room (or space) drawn as area boundary lines for each area
    /// scheme that has an area plan on the room's level.
    /// </summary>
    public class AreaManager
    {
        private readonly Document _document;

        public AreaManager(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Needs an open transaction. Elements that are not rooms or spaces are passed over. Succeeded when a line
        /// was drawn, else Failed.
        /// </summary>
        public Result DrawAreaBoundaryCurves(List<Element> elements)
        {
            // Area plans of one scheme on one level share their boundary lines, so one plan of each is enough.
            List<ViewPlan> areaPlans = new FilteredElementCollector(_document).OfClass(typeof(ViewPlan)).Cast<ViewPlan>()
                .Where(plan => plan.ViewType == ViewType.AreaPlan && plan.GenLevel != null && plan.AreaScheme != null)
                .GroupBy(plan => plan.AreaScheme.Id.IntegerValue + "/" + plan.GenLevel.Id.IntegerValue).Select(g => g.First()).ToList();
            bool drawn = false;
            foreach (SpatialElement room in elements.OfType<SpatialElement>())
            {
                foreach (ViewPlan plan in areaPlans.Where(p => p.GenLevel.Id == room.LevelId))
                {
                    double z = plan.GenLevel.Elevation;
                    SketchPlane sketchPlane = SketchPlane.Create(_document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, z)));
                    foreach (IList<BoundarySegment> loop in room.GetBoundarySegments(new SpatialElementBoundaryOptions()))
                    {
                        foreach (BoundarySegment segment in loop)
                        {
                            Curve curve = segment.GetCurve();
                            double dz = z - curve.GetEndPoint(0).Z;
                            if (dz != 0)
                            {
                                curve = curve.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, dz)));
                            }
                            _document.Create.NewAreaBoundaryLine(sketchPlane, curve, plan);
                            drawn = true;
                        }
                    }
                }
            }
            return drawn ? Result.Succeeded : Result.Failed;
        }
    }
}
