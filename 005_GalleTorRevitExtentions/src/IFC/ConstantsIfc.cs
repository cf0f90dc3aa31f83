using Ac.Mui;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;

namespace GalleTor.Revit.Extentions.IFC
{
    /// <summary>
    /// The settings of the IFC placeholder conversion: the insulation thickness taken off the sizes read from a
    /// placeholder, for pipes and for rectangular, round and oval ducts.
    /// </summary>
    public static class ConstantsIfc
    {
        public const string PipeInsulationThickness_ParameterName = "PipeInsulationThickness";
        public const string DuctInsulationThicknessRectangular_ParameterName = "DuctInsulationThicknessRectangular";
        public const string DuctInsulationThicknessRound_ParameterName = "DuctInsulationThicknessRound";
        public const string DuctInsulationThicknessOval_ParameterName = "DuctInsulationThicknessOval";

        public static RuleParameterSet ParameterSet { get; set; }

        /// <summary>
        /// Sets and returns the defaults: no insulation, in the document's length units.
        /// </summary>
        public static RuleParameterSet InitDefault(Document document)
        {
            var set = new RuleParameterSet();
            foreach (var name in new[] { PipeInsulationThickness_ParameterName, DuctInsulationThicknessRectangular_ParameterName,
                DuctInsulationThicknessRound_ParameterName, DuctInsulationThicknessOval_ParameterName })
            {
                var rp = new RuleParameter { Name = name, Caption = Localization.GetString("ifcCaption" + name) };
                rp.SetValueDouble(document, UnitType.UT_Length, 0);
                set.RuleParameters.Add(rp);
            }
            ParameterSet = set;
            return set;
        }
    }
}
