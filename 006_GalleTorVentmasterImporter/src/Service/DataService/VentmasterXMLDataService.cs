/*
 * Defines the shapes that XmlSerializer fills from each .xml entry of a Ventmaster archive: a root
 * element holding repeated ObjectType elements, each with position and direction values and a
 * property list. The property list is a choice of element names, each mapped to its own small
 * class that carries two attributes and a text value. Text is parsed by the declared type, so enum
 * and double values that do not parse throw. GetData in the file data service turns that into a
 * null result for the whole archive.
 */
using GalleTor.VentmasterImporter.Model.Enums;
using System;
using System.Xml.Serialization;

namespace GalleTor.VentmasterImporter.Service.DataService
{
    /// <summary>
    /// Binds to an element named root with no namespace. The serializer in GetData is built for
    /// this type, so a document with any other root element fails to deserialize.
    /// </summary>
    [XmlType(AnonymousType = true)]
    [XmlRoot(ElementName = "root", Namespace = "", IsNullable = false)]
    public class AhuData
    {
        /// <summary>
        /// Not read from XML. GetData fills it afterwards with the entry name changed to .dxf, and
        /// LoadAhuDxf later looks that name up in the same archive.
        /// </summary>
        [XmlIgnore]
        public string DxfName { get; set; }

        [XmlElement("ObjectType")]
        public AhuObjectData[] ObjectType { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class AhuObjectData
    {
        /// <summary>
        /// The element text must match an ObjectType enum member name exactly, or deserialization
        /// throws.
        /// </summary>
        public ObjectType ObjectType { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Position and direction values are parsed as invariant-culture doubles, so 1.5 reads as
        /// one and a half on any machine while 1,5 fails.
        /// </summary>
        public double PositionX { get; set; }

        public double PositionZ { get; set; }

        public double PositionY { get; set; }

        public double DirectionX { get; set; }

        public double DirectionZ { get; set; }

        public double DirectionY { get; set; }

        public AhuObjectPropertiesData AHUPropData { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class AhuObjectPropertiesData
    {
        /// <summary>
        /// Each listed element name creates an instance of the paired class, and Items keeps them
        /// in document order as object, so readers must test the runtime type. A name not listed
        /// here, including one that differs only in case, is not added to Items.
        /// </summary>
        [XmlElement("RV5path", typeof(RV5path))]
        [XmlElement("AhuSfp", typeof(AhuSfp))]
        [XmlElement("SupplyAirFlow", typeof(SupplyAirFlow))]
        [XmlElement("ExhaustAirFlow", typeof(ExhaustAirFlow))]
        [XmlElement("Length", typeof(Length))]
        [XmlElement("Name", typeof(Name))]
        [XmlElement("OfferNumber", typeof(OfferNumber))]
        [XmlElement("PressureLoss", typeof(PressureLoss))]
        [XmlElement("Flow", typeof(Flow))]
        [XmlElement("ExhaustPressure", typeof(ExhaustPressure))]
        [XmlElement("AirFlow", typeof(AirFlow))]
        [XmlElement("Diameter", typeof(Diameter))]
        [XmlElement("Price", typeof(Price))]
        [XmlElement("Direction", typeof(Direction))]
        [XmlElement("SoundGeneration_dB", typeof(SoundGenerationDB))]
        [XmlElement("SumCurrent", typeof(SumCurrent))]
        [XmlElement("SumPower", typeof(SumPower))]
        [XmlElement("Height", typeof(Height))]
        [XmlElement("SupplyPressure", typeof(SupplyPressure))]
        [XmlElement("SupportFrameHeight", typeof(SupportFrameHeight))]
        [XmlElement("SystemType", typeof(SystemType))]
        [XmlElement("Type", typeof(AhuType))]
        [XmlElement("Weight", typeof(Weight))]
        [XmlElement("Width", typeof(Width))]
        [XmlElement("ecodesign2016", typeof(Ecodesign2016))]
        [XmlElement("ecodesign2018", typeof(Ecodesign2018))]
        [XmlElement("EnergyClass", typeof(EnergyClass))]
        public object[] Items { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class AhuSfp
    {
        /// <summary>
        /// Both attributes and the text are kept as raw strings, so no value is rejected during
        /// deserialization.
        /// </summary>
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public string u { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class AirFlow
    {
        [XmlAttribute]
        public string d { get; set; }

        /// <summary>
        /// Unlike the string form in AhuSfp, this attribute must name a Revit DisplayUnitType
        /// member or deserialization fails.
        /// </summary>
        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        /// <summary>
        /// Element text becomes a double, so an empty or non-numeric value throws.
        /// </summary>
        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class Diameter
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class Direction
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public string u { get; set; }

        /// <summary>
        /// The text is parsed into the FlowDirection enum, so it must be one of its member names.
        /// </summary>
        [XmlText]
        public FlowDirection Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class RV5path
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public string u { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class EnergyClass
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public string u { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ExhaustAirFlow
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class ExhaustPressure
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class Flow
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class Height
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class Length
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class Name
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public string u { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class OfferNumber
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public string u { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class PressureLoss
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        [XmlText]
        public double Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class Price
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public string u { get; set; }

        /// <summary>
        /// Price text is kept as a string, so it is never parsed as a number here.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class SoundGenerationDB
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public string u { get; set; }

        /// <summary>
        /// Matches the SoundGeneration_dB element, and the text is kept as an unparsed string.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// Follows the numeric pattern: u must name a DisplayUnitType member and the text must parse as
    /// a double.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class SumCurrent
    {
        [XmlAttribute]
        public string d { get; set; }

        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType u { get; set; }

        [XmlText]
        public double Value { get; set; }
    }
}
