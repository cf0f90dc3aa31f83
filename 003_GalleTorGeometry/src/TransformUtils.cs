using System;
using System.Linq;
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

        /// <summary>
        /// Turns the element about the point so that its axes (fromX, fromY, fromZ) come onto (toX, toY, toZ).
        /// </summary>
        public static void RotateToXYZPlane(Element element, XYZ fromX, XYZ fromY, XYZ fromZ, XYZ toX, XYZ toY, XYZ toZ, XYZ point)
        {
            Transform from = Transform.Identity;
            from.BasisX = fromX.Normalize();
            from.BasisY = fromY.Normalize();
            from.BasisZ = fromZ.Normalize();
            Transform to = Transform.Identity;
            to.BasisX = toX.Normalize();
            to.BasisY = toY.Normalize();
            to.BasisZ = toZ.Normalize();
            Transform rotation = to.Multiply(from.Inverse);

            double cos = (rotation.BasisX.X + rotation.BasisY.Y + rotation.BasisZ.Z - 1) / 2;
            double angle = Math.Acos(Math.Max(-1, Math.Min(1, cos)));
            if (angle < 1e-9)
                return;
            XYZ axis = new XYZ(rotation.BasisY.Z - rotation.BasisZ.Y, rotation.BasisZ.X - rotation.BasisX.Z, rotation.BasisX.Y - rotation.BasisY.X);
            if (axis.GetLength() < 1e-9)
            {
                // A half turn: the axis is the column of (R + I) / 2 that is not zero.
                XYZ[] columns = { rotation.BasisX + XYZ.BasisX, rotation.BasisY + XYZ.BasisY, rotation.BasisZ + XYZ.BasisZ };
                axis = columns.OrderByDescending(c => c.GetLength()).First();
            }
            ElementTransformUtils.RotateElement(element.Document, element.Id, Line.CreateBound(point, point + axis.Normalize()), angle);
        }
    }
}
