using Autodesk.Revit.DB;

namespace GalleTor.Geometry
{
    public partial class TransformUtils
    {
        /// <summary>The point turned by the angle (radians) about the axis through the center.</summary>
        public static XYZ GetPointRotated(XYZ point, XYZ center, XYZ axis, double angle)
        {
            return Transform.CreateRotationAtPoint(axis, angle, center).OfPoint(point);
        }
    }
}
