using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using System.Collections.Generic;
using System.Linq;
using GalleTor.Geometry;

namespace GalleTor.ElementUtils
{
    public static class SpatialElementUtils
    {
        /// <summary>
        /// The room at the element's location point (or the middle of its location curve) in the
        /// element's phase. Without a phase the last phase is used, unless skipIfPhaseNull.
        /// </summary>
        public static Room GetRoom(Element element, bool byLocation, bool skipIfPhaseNull)
        {
            try
            {
                Phase phase = PhaseUtils.GetPhase(element);
                if (phase == null && skipIfPhaseNull)
                    return null;
                FamilyInstance instance = element as FamilyInstance;
                if (!byLocation && instance != null)
                    return phase == null ? instance.Room : instance.get_Room(phase);
                XYZ point = LocationUtils.GetLocationPointPoint(element) ?? LocationUtils.GetMiddlePointOfElementLocationCurve(element);
                if (point == null)
                    return null;
                return phase == null ? element.Document.GetRoomAtPoint(point) : element.Document.GetRoomAtPoint(point, phase);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The spaces among the elements.
        /// </summary>
        public static List<Space> ConvertToSpaces(List<Element> elements)
        {
            return elements == null ? new List<Space>() : elements.OfType<Space>().ToList();
        }
    }
}
