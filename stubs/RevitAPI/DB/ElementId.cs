// Stand-in for the Revit API (Autodesk.Revit.DB.ElementId).
using System;

namespace Autodesk.Revit.DB
{
    public class ElementId : IComparable<ElementId>, IEquatable<ElementId>
    {
        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInParameter parameterId) { IntegerValue = (int)parameterId; }
        public ElementId(BuiltInCategory categoryId) { IntegerValue = (int)categoryId; }

        public int IntegerValue { get; }
        public static ElementId InvalidElementId { get; } = new ElementId(-1);

        public int CompareTo(ElementId other) => IntegerValue.CompareTo(other.IntegerValue);
        public bool Equals(ElementId other) => !(other is null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }
}
