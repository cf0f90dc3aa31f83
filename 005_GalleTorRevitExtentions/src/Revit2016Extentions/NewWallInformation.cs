using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Revit2016Extentions
{
    public static class NewWallInformation
    {
        /// <summary>
        /// The host's own faces (read with references, so they can host) that lie in the planes of the given
        /// faces; a face with no such twin is kept as given.
        /// </summary>
        public static List<Face> GetFacesWithReferences(Element host, List<Face> faces, Options options)
        {
            if (options == null)
            {
                options = new Options();
                options.ComputeReferences = true;
            }
            List<PlanarFace> hostFaces = new List<PlanarFace>();
            GeometryElement geometry = host.get_Geometry(options);
            if (geometry != null)
            {
                foreach (GeometryObject obj in geometry)
                {
                    Solid solid = obj as Solid;
                    if (solid != null)
                    {
                        foreach (Face f in solid.Faces)
                        {
                            if (f is PlanarFace && f.Reference != null)
                            {
                                hostFaces.Add((PlanarFace)f);
                            }
                        }
                    }
                }
            }
            List<Face> result = new List<Face>();
            foreach (Face face in faces)
            {
                PlanarFace planar = face as PlanarFace;
                Face twin = null;
                if (planar != null)
                {
                    twin = hostFaces.Find(h => h.FaceNormal.IsAlmostEqualTo(planar.FaceNormal)
                        && System.Math.Abs((planar.Origin - h.Origin).DotProduct(h.FaceNormal)) < 1e-6);
                }
                result.Add(twin ?? face);
            }
            return result;
        }

        /// <summary>
        /// True for the same face, or two planar faces lying in one plane with the same normal and area.
        /// </summary>
        public static bool IsFacesEqual(Face face1, Face face2)
        {
            if (ReferenceEquals(face1, face2))
                return true;
            PlanarFace p1 = face1 as PlanarFace;
            PlanarFace p2 = face2 as PlanarFace;
            return p1 != null && p2 != null && p1.FaceNormal.IsAlmostEqualTo(p2.FaceNormal)
                && System.Math.Abs((p1.Origin - p2.Origin).DotProduct(p2.FaceNormal)) < 1e-6
                && System.Math.Abs(p1.Area - p2.Area) < 1e-6;
        }
    }
}
