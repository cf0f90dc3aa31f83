using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils.StorageClasses
{
    /// <summary>
    /// A point computed for elements, with a value: the gravity point of the elements and their mass in kg.
    /// </summary>
    public class ElementsPointDouble : PointAndItem
    {
        const double StandardGravity = 9.80665;

        public List<Element> Elements { get; set; }
        public double Value { get; set; }

        public ElementsPointDouble(XYZ point, List<Element> elements, double value)
        {
            Point = point;
            Elements = elements;
            Value = value;
        }

        /// <summary>The weight of the mass (Value, kg) in the API's force units.</summary>
        public double GetWeight()
        {
            return UnitUtils.ConvertToInternalUnits(Value * StandardGravity, DisplayUnitType.DUT_NEWTONS);
        }
    }
}
