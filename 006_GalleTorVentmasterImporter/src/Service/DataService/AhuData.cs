/*
 * Defines XML-serializable holders for single values in the unit data file. Each element carries a
 * d attribute, a u attribute and its text content. XmlSerializer fills d and u from the attributes
 * and fills Value from the element text. The numeric classes type u as Revit's DisplayUnitType and
 * Value as double, while the remaining classes keep all three as raw strings.
 * AhuMapperService.GetPropertyData picks these objects out of a property list by type. For the
 * numeric ones, it rewrites Value in place into Revit internal units using u, so after mapping
 * Value no longer holds the number that was in the file.
 */
namespace GalleTor.VentmasterImporter.Service.DataService
{
    using System.Xml.Serialization;

    /// <summary>
    /// Numeric value with a Revit unit. Deserialization fails if the u attribute text is not a
    /// DisplayUnitType member name, or if the element text is not a number in invariant,
    /// dot-decimal form. MapAhuInfoToFamily writes the converted Value to the Total Power family
    /// parameter.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class SumPower
    {

        private string dField;

        private Autodesk.Revit.DB.DisplayUnitType uField;

        private double valueField;

        /// <summary>
        /// Carried as text only; none of these classes, and none of the mapper code, interprets it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        /// <summary>
        /// The DisplayUnitType type of this property is what GetPropertyData checks before
        /// converting Value; if it were a string, Value would stay in file units.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Autodesk.Revit.DB.DisplayUnitType u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        /// <summary>
        /// After GetPropertyData runs, this holds whatever MyUnit.CovertToAPI returned for the file
        /// number and u, not the number read from the element text.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Same shape as SumPower; the converted Value is written to the AHU Supply Air Flow family
    /// parameter.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class SupplyAirFlow
    {

        private string dField;

        private Autodesk.Revit.DB.DisplayUnitType uField;

        private double valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Autodesk.Revit.DB.DisplayUnitType u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Same shape as SumPower; the converted Value is written to the AHU Supply Static Pressure
    /// family parameter.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class SupplyPressure
    {

        private string dField;

        private Autodesk.Revit.DB.DisplayUnitType uField;

        private double valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Autodesk.Revit.DB.DisplayUnitType u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Same shape as SumPower; MapToAhu copies only the converted Value into the unit's
    /// SupportFrameHeight.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class SupportFrameHeight
    {

        private string dField;

        private Autodesk.Revit.DB.DisplayUnitType uField;

        private double valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Autodesk.Revit.DB.DisplayUnitType u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// All-string variant: because u is plain text, GetPropertyData does no unit conversion.
    /// MapToAirConnection parses Value with the two-argument Enum.TryParse, which is case-sensitive
    /// and also accepts numeric text. When the text matches nothing, it leaves
    /// default(AirConnectionType).
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class SystemType
    {

        private string dField;

        private string uField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        /// <summary>
        /// Raw element text, passed to the enum parse as read, including any surrounding
        /// whitespace.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// All-string variant; MapToAhu copies Value verbatim into ProductType, which is later written
    /// to the Product Type family parameter.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class AhuType
    {

        private string dField;

        private string uField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Numeric value with unit. MapToAhu keeps only the converted Value, while MapToAhuSection
    /// keeps the whole object, so a section retains its unit alongside the number.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Weight
    {

        private string dField;

        private Autodesk.Revit.DB.DisplayUnitType uField;

        private double valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Autodesk.Revit.DB.DisplayUnitType u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Numeric value with unit; the converted Value becomes Width for the unit, for sections and
    /// for air connections.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Width
    {

        private string dField;

        private Autodesk.Revit.DB.DisplayUnitType uField;

        private double valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public Autodesk.Revit.DB.DisplayUnitType u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Value goes to bool.Parse, so the text must be True or False in any letter case, with
    /// surrounding whitespace allowed. Any other text, or a missing element, makes MapToAhu throw.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Ecodesign2016
    {

        private string dField;

        private string uField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// Same parsing rule as Ecodesign2016; the resulting flag reaches the Ecodesign 2018 parameter
    /// as 1 or 0.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Ecodesign2018
    {

        private string dField;

        private string uField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string d
        {
            get
            {
                return this.dField;
            }
            set
            {
                this.dField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string u
        {
            get
            {
                return this.uField;
            }
            set
            {
                this.uField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}
