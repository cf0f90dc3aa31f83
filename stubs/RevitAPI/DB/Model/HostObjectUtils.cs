// Stand-in for the Revit API (HostObjectUtils, ShellLayerType): the references of a host object's faces, taken
// from its geometry by the direction of each face's outward normal.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ShellLayerType { Exterior = 0, Interior = 1 }

    public static class HostObjectUtils
    {
        // Faces whose normal points up (top) or down (bottom); vertical faces are neither.
        public static IList<Reference> GetTopFaces(HostObject hostObject) => Faces(hostObject, (f, n) => n.Z > GeometryTolerance.Angle);
        public static IList<Reference> GetBottomFaces(HostObject hostObject) => Faces(hostObject, (f, n) => n.Z < -GeometryTolerance.Angle);

        // A wall's major faces on its Orientation side (exterior) or the other side (interior), judged where each
        // face lies along the location curve; not the wall's ends, top or bottom. Other hosts have no side faces.
        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType sideType)
        {
            var wall = hostObject as Wall;
            var curve = (wall?.Location as LocationCurve)?.Curve;
            if (curve == null) return new List<Reference>();
            double sign = (sideType == ShellLayerType.Exterior ? 1 : -1) * (wall.Flipped ? -1 : 1);
            return Faces(hostObject, (f, n) =>
            {
                if (Math.Abs(n.Z) > GeometryTolerance.Angle) return false;
                XYZ p = f.Evaluate(Middle(f)), t = curve.ComputeDerivatives(curve.Project(new XYZ(p.X, p.Y, curve.GetEndPoint(0).Z)).Parameter, false).BasisX;
                return n.DotProduct(XYZ.BasisZ.CrossProduct(t).Normalize()) * sign > 0.5;
            });
        }

        static IList<Reference> Faces(HostObject hostObject, Func<Face, XYZ, bool> fits)
        {
            if (hostObject == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("hostObject");
            var solids = hostObject.get_Geometry(new Options { ComputeReferences = true })?.Solids() ?? Enumerable.Empty<Solid>();
            return solids.SelectMany(s => s.faces).Where(f => f.reference != null && fits(f, Normal(f))).Select(f => f.reference).ToList();
        }

        static UV Middle(Face face)
        {
            var box = face.GetBoundingBox();
            return new UV((box.Min.U + box.Max.U) / 2, (box.Min.V + box.Max.V) / 2);
        }

        // At the middle of the face's parameter box.
        internal static XYZ Normal(Face face) => face is PlanarFace p ? p.FaceNormal : face.ComputeNormal(Middle(face));
    }
}
