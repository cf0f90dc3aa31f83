using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Serializations.RuleParameters
{
    /// <summary>Parameters kept in named groups, so that one group can be replaced without touching the others.</summary>
    public partial class RuleParameterSet
    {
        public void DeleteGroup(string group)
        {
            RuleParameters.RemoveAll(rp => rp.Group == group);
        }

        /// <summary>A value in units of the type (given in Revit's internal units), shown in the document's units.</summary>
        public void AddRuleParameter(Document document, string name, string caption, UnitType unitType, double valueDouble, bool useRevitRounding, bool readOnly, string group)
        {
            RuleParameter rp = new RuleParameter() { Name = name, Caption = caption, Group = group, ReadOnly = readOnly };
            rp.SetValueDouble(document, unitType, valueDouble, useRevitRounding);
            if (RuleParameters == null)
                RuleParameters = new List<RuleParameter>();
            RuleParameters.Add(rp);
        }
    }
}
