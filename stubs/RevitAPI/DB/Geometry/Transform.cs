// Stand-in for the Revit API (Autodesk.Revit.DB.Transform): an affine map with real math, written from the callers.
using System;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Autodesk.Revit.DB
{
    // Origin plus the basis vectors, which are the columns of the matrix.
    public class Transform
    {
        public Transform(Transform source) : this(source.Origin, source.BasisX, source.BasisY, source.BasisZ) { }

        internal Transform(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            Origin = origin; BasisX = basisX; BasisY = basisY; BasisZ = basisZ;
        }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        /// <summary>
        /// The vector is stored without a null check, so a null only fails later, when the
        /// transform is used. Revit throws ArgumentNullException at the call.
        /// </summary>
        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

        // Right-hand rotation by angle about the axis through origin.
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            // A null axis fails here with a NullReferenceException, where Revit throws
            // ArgumentNullException.
            if (axis.IsZeroLength()) throw new ArgumentException("The rotation axis has zero length.");
            XYZ k = axis.Normalize();
            double c = Math.Cos(angle), s = Math.Sin(angle);
            XYZ Rotate(XYZ v) => v * c + k.CrossProduct(v) * s + k * (k.DotProduct(v) * (1 - c));
            var t = new Transform(XYZ.Zero, Rotate(XYZ.BasisX), Rotate(XYZ.BasisY), Rotate(XYZ.BasisZ));
            t.Origin = origin - t.OfVector(origin);
            return t;
        }

        public static Transform CreateReflection(Plane plane)
        {
            // A null plane fails here with a NullReferenceException, where Revit throws
            // ArgumentNullException.
            XYZ n = plane.Normal;
            XYZ Reflect(XYZ v) => v - n * (2 * v.DotProduct(n));
            return new Transform(n * (2 * plane.Origin.DotProduct(n)), Reflect(XYZ.BasisX), Reflect(XYZ.BasisY), Reflect(XYZ.BasisZ));
        }

        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);
        public XYZ OfVector(XYZ vec) => BasisX * vec.X + BasisY * vec.Y + BasisZ * vec.Z;

        public double Determinant => BasisX.TripleProduct(BasisY, BasisZ);
        public bool HasReflection => Determinant < 0;
        public bool IsTranslation =>
            BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public bool IsIdentity => IsTranslation && Origin.IsAlmostEqualTo(XYZ.Zero);

        public Transform Inverse
        {
            get
            {
                double det = Determinant;
                if (Math.Abs(det) < 1e-12) throw new InvalidOperationException("The transform is not invertible.");
                XYZ r0 = BasisY.CrossProduct(BasisZ) / det, r1 = BasisZ.CrossProduct(BasisX) / det, r2 = BasisX.CrossProduct(BasisY) / det;
                return new Transform(-new XYZ(r0.DotProduct(Origin), r1.DotProduct(Origin), r2.DotProduct(Origin)),
                    new XYZ(r0.X, r1.X, r2.X), new XYZ(r0.Y, r1.Y, r2.Y), new XYZ(r0.Z, r1.Z, r2.Z));
            }
        }

        // The composition: the result maps p to this.OfPoint(right.OfPoint(p)).
        public Transform Multiply(Transform right) =>
            new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));
        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);

        public Transform ScaleBasis(double scale) => new Transform(Origin, BasisX * scale, BasisY * scale, BasisZ * scale);
    }
}
