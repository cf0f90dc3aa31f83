// Stand-in for the Revit API (Parameter, Definition, InternalDefinition, ParameterSet): a parameter
// holds one typed value; writes need an open transaction, as in Revit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public abstract class Definition
    {
        public string Name { get; internal set; }
        public ParameterType ParameterType { get; internal set; }
        public BuiltInParameterGroup ParameterGroup { get; internal set; } = BuiltInParameterGroup.INVALID;

        /// <summary>The unit kind of the parameter type: lengths, areas, volumes, angles and pipe sizes have one.</summary>
        public UnitType UnitType
        {
            get
            {
                // Only these parameter types have a unit type in this stub. Others, such as Mass
                // or the HVAC and piping types, give UT_Undefined here, while Revit gives each of
                // them its own unit type.
                switch (ParameterType)
                {
                    case ParameterType.Length: return UnitType.UT_Length;
                    case ParameterType.Area: return UnitType.UT_Area;
                    case ParameterType.Volume: return UnitType.UT_Volume;
                    case ParameterType.Angle: return UnitType.UT_Angle;
                    case ParameterType.PipeSize: return UnitType.UT_PipeSize;
                    case ParameterType.Number: case ParameterType.Integer: return UnitType.UT_Number;
                    default: return UnitType.UT_Undefined;
                }
            }
        }

        /// <summary>The unit values of this kind show in: millimetres, square and cubic metres, degrees.</summary>
        internal DisplayUnitType DisplayUnits
        {
            get
            {
                switch (UnitType)
                {
                    case UnitType.UT_Length: case UnitType.UT_PipeSize: return DisplayUnitType.DUT_MILLIMETERS;
                    case UnitType.UT_Area: return DisplayUnitType.DUT_SQUARE_METERS;
                    case UnitType.UT_Volume: return DisplayUnitType.DUT_CUBIC_METERS;
                    case UnitType.UT_Angle: return DisplayUnitType.DUT_DECIMAL_DEGREES;
                    case UnitType.UT_Number: return DisplayUnitType.DUT_GENERAL;
                    default: return DisplayUnitType.DUT_UNDEFINED;
                }
            }
        }
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(string name, BuiltInParameter bip) { Name = name; BuiltInParameter = bip; }
        public BuiltInParameter BuiltInParameter { get; }

        /// <summary>Whether the values may differ between group instances; set in the document's transaction.</summary>
        public bool VariesAcrossGroups { get; private set; }

        public ICollection<ElementId> SetAllowVaryBetweenGroups(Document document, bool allowVaryBetweenGroups)
        {
            document.CheckModifiable();
            VariesAcrossGroups = allowVaryBetweenGroups;
            return new List<ElementId>();
        }
    }

    public class Parameter
    {
        object stored;
        /// <summary>For a read-only parameter that Revit computes from the model; not part of Revit's API.</summary>
        internal Func<object> computed;
        internal object value { get => computed != null ? computed() : stored; set => stored = value; }

        internal Parameter(Element element, Definition definition, StorageType storageType)
        {
            Element = element;
            Definition = definition;
            StorageType = storageType;
        }

        public Element Element { get; internal set; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; internal set; }
        public bool IsShared => Definition is ExternalDefinition;
        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is not shared.");
        public bool HasValue => value != null;

        /// <summary>Throws for a parameter that has no display unit, as Revit does.</summary>
        public DisplayUnitType DisplayUnitType => StorageType == StorageType.Double && Definition.DisplayUnits != DisplayUnitType.DUT_UNDEFINED
            ? Definition.DisplayUnits : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter has no display unit.");
        /// <summary>
        /// Revit gives a parameter that is not built in the id of its ParameterElement. This stub
        /// instead builds an id from the name's hash, which falls between 1000000 and 1999999.
        /// </summary>
        public ElementId Id => Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID
            ? new ElementId(d.BuiltInParameter) : new ElementId(Math.Abs(Definition.Name.GetHashCode() % 1000000) + 1000000);

        public double AsDouble() => value is double d ? d : value is int i ? i : 0.0;
        public int AsInteger() => value is int i ? i : 0;
        public string AsString() => StorageType == StorageType.String ? value as string : null;
        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    var unit = Definition.DisplayUnits;
                    // Revit formats the value by the document's unit settings. This stub always
                    // converts to the fixed display unit and rounds to three decimals, so a length
                    // of 1.0 internal foot gives "304.8".
                    return (unit == DisplayUnitType.DUT_UNDEFINED ? AsDouble() : UnitUtils.ConvertFromInternalUnits(AsDouble(), unit)).ToString("0.###", CultureInfo.InvariantCulture);
                case StorageType.Integer:
                    return Definition.ParameterType == ParameterType.YesNo ? (AsInteger() != 0 ? "Yes" : "No") : AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.ElementId: return Element?.Document?.GetElement(AsElementId())?.Name ?? "";
                default: return AsString();
            }
        }

        public bool Set(double v) => Store(StorageType.Double, v);
        public bool Set(int v) => StorageType == StorageType.Double ? Store(StorageType.Double, (double)v) : Store(StorageType.Integer, v);
        public bool Set(string v) => Store(StorageType.String, v);
        public bool Set(ElementId v) => Store(StorageType.ElementId, v);

        bool Store(StorageType type, object v)
        {
            if (type != StorageType)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter's storage type is " + StorageType + ", not " + type + ".");
            if (IsReadOnly)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            Element?.Document?.CheckModifiable();
            value = v;
            return true;
        }
    }

    public class ParameterSet : IEnumerable<Parameter>
    {
        readonly List<Parameter> items;
        internal ParameterSet(IEnumerable<Parameter> parameters) { items = new List<Parameter>(parameters); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator<Parameter> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
