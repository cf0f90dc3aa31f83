/*
 * Pairs a Revit display unit type with a description string, both written as XML attributes; the
 * empty constructor lets XmlSerializer create instances.
 */
using System.Xml.Serialization;

namespace GalleTor.ElementUtils
{
    public class DUT
    {
        [XmlAttribute]
        public Autodesk.Revit.DB.DisplayUnitType Dut { get; set; }
        [XmlAttribute]
        public string Desc { get; set; }

        public DUT()
        {
        }

        public DUT(string description, Autodesk.Revit.DB.DisplayUnitType dut)
        {
            Dut = dut;
            Desc = description;
        }
    }
}
