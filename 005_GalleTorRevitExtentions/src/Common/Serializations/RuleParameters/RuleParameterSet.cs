using System.Collections.Generic;
using System.Linq;

namespace GalleTor.Revit.Extentions.Common.Serializations.RuleParameters
{
    /// <summary>
    /// The settings of a tool, one RuleParameter each.
    /// </summary>
    public class RuleParameterSet
    {
        public List<RuleParameter> RuleParameters = new List<RuleParameter>();

        public RuleParameter GetRuleParameter(string name)
        {
            return RuleParameters.FirstOrDefault(rp => rp.Name == name);
        }

        /// <summary>
        /// The parameter's value in Revit's internal units; defaultValue when the set has no such parameter.
        /// </summary>
        public double GetValueDouble1(string name, double defaultValue)
        {
            RuleParameter rp = GetRuleParameter(name);
            return rp != null ? rp.ValueDouble : defaultValue;
        }
    }
}
