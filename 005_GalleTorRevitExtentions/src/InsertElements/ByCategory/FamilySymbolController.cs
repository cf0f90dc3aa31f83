using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;

namespace GalleTor.Revit.Extentions.InsertElements.ByCategory
{
    /// <summary>
    /// A family type to insert, as the rules get it: its info carries the rule configuration chosen for it.
    /// </summary>
    public static class FamilySymbolController
    {
        public const string SelectedConfigurationRule_ParameterName = "SelectedConfigurationRule";

        public static ElementInfoCS GetElementInfo4Symbol(FamilySymbol familySymbol, RulesConfigurationItem rule)
        {
            ElementInfoCS elementInfo = new ElementInfoCS(familySymbol, false);
            elementInfo.AdditionalProperties.SetValue(SelectedConfigurationRule_ParameterName, rule);
            return elementInfo;
        }
    }
}
