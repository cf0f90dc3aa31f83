using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Calculate.Heating;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.InsertElements.ByCategory.Interfaces;
using GalleTor.Revit.Extentions.InsertElements.ByCategory.Rules;
using GalleTor.Revit.Extentions.InsertElements.ByCategory.RulesConfiguration;
using GalleTor.Revit.Extentions.InsertElements.InsertElements;
using static Ac.Mui.Localization;

namespace GalleTor.Revit.Extentions.InsertElements.ByCategory
{
    /// <summary>
    /// The rule engine: the rule of each kind with its default parameters, running the rule chosen for a family
    /// type, and the placements the rules share.
    /// </summary>
    public static class RulesMain
    {
        public const string LayoutRule_ParameterName = "LayoutRuleValue";
        public const string Elevation_ParameterName = "ElevationFromLevel";

        public static IRule GetRule(ElementInserRulesType rule)
        {
            switch (rule)
            {
                case ElementInserRulesType.UnderWindowsPower:
                    return new UnderWindowsPower();
            }
            return null;
        }

        /// <summary>
        /// UnderWindowsPower: the layout (1 the chosen type; 2 and 5 the shortest type at least 75 % or 65 % of the
        /// window's width; 3 and 4 of those the least powerful that covers the window's share of the heating load),
        /// by default 3, and the radiator's height above the level, by default 150 mm.
        /// </summary>
        public static RuleParameterSet GetDefaultRuleParameters(ElementInserRulesType rule, Document document)
        {
            RuleParameterSet ruleParameterSet = new RuleParameterSet();
            if (rule == ElementInserRulesType.UnderWindowsPower)
            {
                RuleParameter layout = new RuleParameter { Name = LayoutRule_ParameterName, Caption = GetString(LayoutRule_ParameterName), ValueString = "3" };
                foreach (string key in new[] { "1", "2", "3", "4", "5" })
                    layout.AddKeyValue(key, GetString(LayoutRule_ParameterName + key));
                ruleParameterSet.RuleParameters.Add(layout);

                RuleParameter elevation = new RuleParameter { Name = Elevation_ParameterName, Caption = GetString(Elevation_ParameterName), UnitType = UnitType.UT_Length };
                elevation.SetValueDouble(document, UnitType.UT_Length, UnitUtils.ConvertToInternalUnits(150, DisplayUnitType.DUT_MILLIMETERS));
                ruleParameterSet.RuleParameters.Add(elevation);
            }
            return ruleParameterSet;
        }

        /// <summary>Runs the rule chosen for the family type on the related elements; false when there is none or it fails.</summary>
        public static bool Execute(ElementInfoCS elementInfo4Symbol, List<ElementInfoCS> relatedElements)
        {
            RulesConfigurationItem item = elementInfo4Symbol.AdditionalProperties.GetValue(FamilySymbolController.SelectedConfigurationRule_ParameterName) as RulesConfigurationItem;
            IRule rule = item == null ? null : GetRule(item.Rule)?.Init(elementInfo4Symbol, relatedElements);
            return rule != null && rule.Execute();
        }

        /// <summary>
        /// Places the wall-hosted type on the window's wall under the window's middle, at the rule's height above
        /// the window's level, facing the space (or room) beside the wall.
        /// </summary>
        public static bool InsetUnderWindow2SpatialElement(FamilySymbol familySymbol, FamilyInstance window, RuleParameterSet ruleParameterSet, out FamilyInstance instance)
        {
            instance = null;
            Wall wall = window.Host as Wall;
            LocationPoint location = window.Location as LocationPoint;
            if (wall == null || location == null)
                return false;

            Level level = LevelUtils.GetLevel(window);
            double z = (level != null ? level.Elevation : 0) + ruleParameterSet.GetValueDouble1(Elevation_ParameterName, 0);
            if (!familySymbol.IsActive)
                familySymbol.Activate();
            XYZ point = new XYZ(location.Point.X, location.Point.Y, z);
            instance = level != null
                ? familySymbol.Document.Create.NewFamilyInstance(point, familySymbol, wall, level, StructuralType.NonStructural)
                : familySymbol.Document.Create.NewFamilyInstance(point, familySymbol, wall, StructuralType.NonStructural);

            XYZ side;
            RadiatorParameters.GetSpatialElement(window, out side);
            if (side != null && instance.FacingOrientation.DotProduct(side) < 0 && instance.CanFlipFacing)
                instance.flipFacing();
            return true;
        }
    }
}
