using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public partial class TransformUtils
    {
        public static Line GetLineTransformed(Transform transform, Line line)
        {
            return line.CreateTransformed(transform) as Line;
        }

        /// <summary>
        /// The transform that takes model points into the frame of the two directions (X along
        /// xDirection, Y along yDirection, Z their cross product) with its origin at origin, or at
        /// the model origin when null; the frame lands on the XY plane.
        /// </summary>
        public static Transform GetTransformToXYPlane(XYZ xDirection, XYZ yDirection, XYZ origin)
        {
            Transform frame = Transform.Identity;
            frame.BasisX = xDirection.Normalize();
            frame.BasisY = yDirection.Normalize();
            frame.BasisZ = frame.BasisX.CrossProduct(frame.BasisY);
            frame.Origin = origin ?? XYZ.Zero;
            return frame.Inverse;
        }
    }
}
