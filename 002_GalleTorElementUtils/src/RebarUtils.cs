/*
 * Looks up the elements a rebar refers to, namely its host and its rebar shape, by fetching the
 * referenced ids from the rebar's own document. Both methods return null when the rebar is null or
 * the lookup throws. The shape method also returns null when the fetched element is not a
 * RebarShape.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace GalleTor.ElementUtils
{
    public class RebarUtils
    {
        public static Element GetHost(Rebar rebar)
        {
            Element parentElement = null;
            try
            {
                if (rebar != null && (rebar as Element).Document != null)
                {
                    ElementId hostId = rebar.GetHostId();
                    if (hostId != null)
                        parentElement = CollectorUtils.GetElement((rebar as Element).Document, hostId);
                }
            }
            catch { }
            return parentElement;
        }
        public static RebarShape GetRebarShape(Rebar rebar)
        {
            RebarShape rebarShape = null;
            try
            {
                if (rebar != null && rebar.RebarShapeId != null)
                    rebarShape = CollectorUtils.GetElement((rebar as Element).Document, rebar.RebarShapeId) as RebarShape;
            }
            catch { }
            return rebarShape;
        }
    }
}
