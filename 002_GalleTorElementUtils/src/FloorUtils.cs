/*
 * Gives a floor's or ceiling's normal, origin and in-plane X direction, all read off one planar
 * face: the largest by area among the top-layer faces from HostObjectUtilities.GetPlanarFaces.
 * Each public method calls GetLargestTopFace on its own, so asking for all three values finds and
 * sorts the faces three times. Any of them returns null when no face is found.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// A floor's frame comes from its largest planar top face.
    /// </summary>
    public static partial class FloorUtils
    {
        public static XYZ GetFloorNormal(Floor floor)
        {
            PlanarFace face = GetLargestTopFace(floor);
            return face == null ? null : face.FaceNormal;
        }

        public static XYZ GetFloorOrigin(Floor floor)
        {
            PlanarFace face = GetLargestTopFace(floor);
            return face == null ? null : face.Origin;
        }

        public static XYZ GetFloorStartToEndDirection(Floor floor)
        {
            PlanarFace face = GetLargestTopFace(floor);
            return face == null ? null : face.XVector;
        }

        internal static PlanarFace GetLargestTopFace(HostObject host)
        {
            List<PlanarFace> faces = HostObjectUtilities.GetPlanarFaces(host, LayerType.Top);
            // OrderByDescending is a stable sort, so of two faces with equal area the one listed
            // first wins. An empty list gives null through FirstOrDefault.
            return faces == null ? null : faces.OrderByDescending(f => f.Area).FirstOrDefault();
        }
    }

    /// <summary>
    /// A ceiling's frame comes from its largest planar top face, as a floor's does.
    /// </summary>
    public static class CeilingUtils
    {
        public static XYZ GetNormal(Ceiling ceiling)
        {
            PlanarFace face = FloorUtils.GetLargestTopFace(ceiling);
            return face == null ? null : face.FaceNormal;
        }

        public static XYZ GetOrigin(Ceiling ceiling)
        {
            PlanarFace face = FloorUtils.GetLargestTopFace(ceiling);
            return face == null ? null : face.Origin;
        }

        public static XYZ GetStartToEndDirection(Ceiling ceiling)
        {
            PlanarFace face = FloorUtils.GetLargestTopFace(ceiling);
            return face == null ? null : face.XVector;
        }
    }
}
