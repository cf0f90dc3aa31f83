using System.Collections.Generic;
using System.Xml.Serialization;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.CalculateValue
{
    /// <summary>
    /// The formula that gives a parameter its values.
    /// </summary>
    public class ParameterFormulas
    {
        public ParameterInfo Parameter;
        public Formula CurrentFormula;
    }

    /// <summary>
    /// The formulas of a table's parameters, and whether they are recalculated when the table is
    /// loaded.
    /// </summary>
    [XmlInclude(typeof(ParameterInfo))]
    public class FormulasForParameters
    {
        public List<ParameterFormulas> Formulas = new List<ParameterFormulas>();
        public bool automaticRecalculateOnLoad;
    }
}
