using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// How far and in which direction a dimension line is shifted off another one.
    /// </summary>
    public class ShiftDimensionLineItem
    {
        public Plane _dimPlane;
        public double _realOffset;
        public XYZ _elementToDimVec;
        public double _neededOffset;
        public double _distanceToShift;
        public XYZ _shiftVec;
    }
}
