// Stand-in for the Revit API (Autodesk.Revit.DB.BoundingBoxXYZ, BoundingBoxUV): plain boxes, written from the callers.
namespace Autodesk.Revit.DB
{
    // Min and Max are in the coordinates of Transform.
    public partial class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
    }

    public class BoundingBoxUV
    {
        public BoundingBoxUV() { }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }

        public UV Min { get; set; } = UV.Zero;
        public UV Max { get; set; } = UV.Zero;
    }
}
