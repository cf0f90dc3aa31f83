using System;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.InsertElements.InsertElements;

namespace GalleTor.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration
{
    /// <summary>
    /// A rule as it is offered for a family type: its id, shown name, kind and parameters.
    /// </summary>
    public class RulesConfigurationItem
    {
        public Guid Id;
        public string Name;
        public ElementInserRulesType Rule;
        public RuleParameterSet RuleParameters;
    }
}
