using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace GalleTor.ElementExtentions
{
    /// <summary>
    /// The room or space an element stands in, and the pick of an element in one.
    /// </summary>
    public static class SpatialElementExtensions
    {
        /// <summary>
        /// The space, else the room, at the element's location point (a room or space is its own); with
        /// byElementProperty a family instance's own Space and Room are asked first. Null when there is none.
        /// </summary>
        public static SpatialElement GetSpatialElement(this Element element, bool byElementProperty = true)
        {
            if (element == null)
            {
                return null;
            }
            if (element is SpatialElement)
            {
                return (SpatialElement)element;
            }
            FamilyInstance fi = element as FamilyInstance;
            if (byElementProperty && fi != null)
            {
                if (fi.Space != null)
                {
                    return fi.Space;
                }
                if (fi.Room != null)
                {
                    return fi.Room;
                }
            }
            LocationPoint lp = element.Location as LocationPoint;
            if (lp == null)
            {
                return null;
            }
            return (SpatialElement)element.Document.GetSpaceAtPoint(lp.Point) ?? element.Document.GetRoomAtPoint(lp.Point);
        }

        /// <summary>True when the room or space is placed and enclosed: it has boundary loops.</summary>
        public static bool SpatialElementHasBounds(this SpatialElement spatialElement)
        {
            if (spatialElement == null)
            {
                return false;
            }
            var loops = spatialElement.GetBoundarySegments(new SpatialElementBoundaryOptions());
            return loops != null && loops.Count > 0;
        }

        /// <summary>
        /// The first selected element, else the element the user picks (a room or space, or anything in one);
        /// null when the pick is cancelled.
        /// </summary>
        public static Element GetElementInSpace(this UIDocument uiDocument)
        {
            foreach (ElementId id in uiDocument.Selection.GetElementIds())
            {
                Element selected = uiDocument.Document.GetElement(id);
                if (selected != null)
                {
                    return selected;
                }
            }
            try
            {
                Reference reference = uiDocument.Selection.PickObject(ObjectType.Element, Ac.Mui.Localization.GetString("messageSelectElementInSpace"));
                return uiDocument.Document.GetElement(reference);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            return null;
        }
    }
}
