// Stand-in for the Revit API (Autodesk.Revit.DB.Plane): a plane with an orthonormal frame, old constructors and 2017's Create methods.
using System;
using ArgumentException = Autodesk.Revit.Exceptions.ArgumentException;

namespace Autodesk.Revit.DB
{
    public class Plane
    {
        // Same as CreateByNormalAndOrigin (the constructor that Revit 2017 made obsolete).
        public Plane(XYZ normal, XYZ origin)
        {
            if (normal.IsZeroLength()) throw new ArgumentException("The normal has zero length.");
            Normal = normal.Normalize();
            Origin = origin;
            XVec = (Math.Abs(Normal.X) < 1.0 / 64 && Math.Abs(Normal.Y) < 1.0 / 64 ? XYZ.BasisY : XYZ.BasisZ).CrossProduct(Normal).Normalize();
            YVec = Normal.CrossProduct(XVec);
        }

        // The old constructor from two in-plane vectors; yVec is made perpendicular to xVec.
        public Plane(XYZ xVec, XYZ yVec, XYZ origin)
        {
            XYZ x = xVec.Normalize(), y = (yVec - x * yVec.DotProduct(x)).Normalize();
            if (x.IsZeroLength() || y.IsZeroLength()) throw new ArgumentException("The vectors do not span a plane.");
            Origin = origin; XVec = x; YVec = y; Normal = x.CrossProduct(y);
        }

        internal Plane(XYZ origin, XYZ xVec, XYZ yVec, XYZ normal)
        {
            Origin = origin; XVec = xVec; YVec = yVec; Normal = normal;
        }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);

        public static Plane CreateByThreePoints(XYZ point1, XYZ point2, XYZ point3)
        {
            XYZ x = (point2 - point1).Normalize(), n = (point2 - point1).CrossProduct(point3 - point1).Normalize();
            if (n.IsZeroLength()) throw new ArgumentException("The points are collinear or coincide.");
            return new Plane(point1, x, n.CrossProduct(x), n);
        }

        public static Plane CreateByOriginAndBasis(XYZ origin, XYZ basisX, XYZ basisY)
        {
            if (!basisX.IsUnitLength() || !basisY.IsUnitLength() || Math.Abs(basisX.DotProduct(basisY)) > GeometryTolerance.Default)
                throw new ArgumentException("basisX and basisY must be unit length and perpendicular.");
            return new Plane(origin, basisX, basisY, basisX.CrossProduct(basisY));
        }

        public XYZ Normal { get; }
        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }

        // uv: the coordinates of the projected point in the plane's frame; distance: unsigned.
        public void Project(XYZ point, out UV uv, out double distance)
        {
            XYZ v = point - Origin;
            uv = new UV(v.DotProduct(XVec), v.DotProduct(YVec));
            distance = Math.Abs(v.DotProduct(Normal));
        }
    }
}
