/*
 * Maps Revit parameter types to the unit type that formats their values, and lists the parameter
 * types a new parameter may take, grouped by discipline. GetUnitType is a pure switch with no side
 * effects. GetGroupedParameterTypesByUnitGroup builds a fresh dictionary on every call; the
 * document only decides whether Family Type joins the Common group. The two methods share no
 * state, and neither needs the other to be called first.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Controls.DataReader
{
    /// <summary>
    /// Holds no fields, so each call's result depends only on its argument.
    /// </summary>
    public static class UnitTypeEnumerator
    {
        /// <summary>
        /// The unit type whose display unit a parameter type's values show in; UT_Undefined for
        /// types without one.
        /// </summary>
        public static UnitType GetUnitType(ParameterType parameterType)
        {
            // Only six parameter types have a case of their own. Any other type reaches the
            // default, so callers must treat UT_Undefined as "no unit type" rather than as a
            // failure. For example, ParameterType.Text returns UT_Undefined, and so does Integer,
            // although Integer sits beside Number in the Common group.
            switch (parameterType)
            {
                case ParameterType.Length: return UnitType.UT_Length;
                case ParameterType.Area: return UnitType.UT_Area;
                case ParameterType.Volume: return UnitType.UT_Volume;
                case ParameterType.Angle: return UnitType.UT_Angle;
                // PipeSize is the one type from the Piping group with a case here. Other piping
                // types, such as PipingFlow, return UT_Undefined.
                case ParameterType.PipeSize: return UnitType.UT_PipeSize;
                case ParameterType.Number: return UnitType.UT_Number;
                default: return UnitType.UT_Undefined;
            }
        }

        /// <summary>
        /// The parameter types a user can give a new parameter, by the discipline Revit's parameter dialog lists
        /// them under; Family Type only in a family document.
        /// </summary>
        public static Dictionary<UnitGroup, List<ParameterType>> GetGroupedParameterTypesByUnitGroup(Document document)
        {
            // The dictionary and its lists are created on each call, so a caller that edits a list
            // cannot affect a later result. The family step below relies on this when it appends
            // to Common. Each list keeps the order written here. The library does not promise any
            // order for the dictionary's keys, so consumers that need a fixed group order must
            // sort the keys themselves.
            var result = new Dictionary<UnitGroup, List<ParameterType>>
            {
                { UnitGroup.Common, new List<ParameterType> { ParameterType.Text, ParameterType.Integer, ParameterType.Number,
                    ParameterType.Length, ParameterType.Area, ParameterType.Volume, ParameterType.Angle, ParameterType.Slope,
                    ParameterType.Currency, ParameterType.MassDensity, ParameterType.URL, ParameterType.Material,
                    ParameterType.Image, ParameterType.YesNo } },
                { UnitGroup.Structural, new List<ParameterType> { ParameterType.Force, ParameterType.LinearForce,
                    ParameterType.AreaForce, ParameterType.Moment, ParameterType.LinearMoment, ParameterType.Stress,
                    ParameterType.UnitWeight, ParameterType.Weight, ParameterType.Mass, ParameterType.MassPerUnitArea,
                    ParameterType.ThermalExpansion, ParameterType.ForcePerLength, ParameterType.LinearForcePerLength,
                    ParameterType.AreaForcePerLength, ParameterType.ForceLengthPerAngle, ParameterType.LinearForceLengthPerAngle,
                    ParameterType.DisplacementDeflection, ParameterType.Rotation, ParameterType.Period,
                    ParameterType.StructuralFrequency, ParameterType.Pulsation, ParameterType.StructuralVelocity,
                    ParameterType.Acceleration, ParameterType.BarDiameter, ParameterType.CrackWidth,
                    ParameterType.SectionDimension, ParameterType.SectionProperty, ParameterType.SectionArea,
                    ParameterType.SectionModulus, ParameterType.MomentOfInertia, ParameterType.WarpingConstant,
                    ParameterType.MassPerUnitLength, ParameterType.WeightPerUnitLength, ParameterType.SurfaceArea,
                    ParameterType.ReinforcementVolume, ParameterType.ReinforcementArea,
                    ParameterType.ReinforcementAreaPerUnitLength, ParameterType.ReinforcementSpacing,
                    ParameterType.ReinforcementCover, ParameterType.ReinforcementLength } },
                { UnitGroup.HVAC, new List<ParameterType> { ParameterType.HVACDensity, ParameterType.HVACEnergy,
                    ParameterType.HVACFriction, ParameterType.HVACPower, ParameterType.HVACPowerDensity,
                    ParameterType.HVACPressure, ParameterType.HVACTemperature, ParameterType.HVACVelocity,
                    ParameterType.HVACAirflow, ParameterType.HVACDuctSize, ParameterType.HVACCrossSection,
                    ParameterType.HVACHeatGain, ParameterType.HVACRoughness, ParameterType.HVACViscosity,
                    ParameterType.HVACAirflowDensity, ParameterType.HVACCoolingLoad, ParameterType.HVACHeatingLoad,
                    ParameterType.HVACCoolingLoadDividedByArea, ParameterType.HVACHeatingLoadDividedByArea,
                    ParameterType.HVACCoolingLoadDividedByVolume, ParameterType.HVACHeatingLoadDividedByVolume,
                    ParameterType.HVACAirflowDividedByVolume, ParameterType.HVACAirflowDividedByCoolingLoad,
                    ParameterType.HVACAreaDividedByCoolingLoad, ParameterType.HVACAreaDividedByHeatingLoad,
                    ParameterType.HVACSlope, ParameterType.HVACFactor, ParameterType.HVACDuctInsulationThickness,
                    ParameterType.HVACDuctLiningThickness } },
                { UnitGroup.Electrical, new List<ParameterType> { ParameterType.ElectricalCurrent,
                    ParameterType.ElectricalPotential, ParameterType.ElectricalFrequency, ParameterType.ElectricalIlluminance,
                    ParameterType.ElectricalLuminance, ParameterType.ElectricalLuminousFlux,
                    ParameterType.ElectricalLuminousIntensity, ParameterType.ElectricalEfficacy,
                    ParameterType.ElectricalWattage, ParameterType.ColorTemperature, ParameterType.ElectricalPower,
                    ParameterType.ElectricalApparentPower, ParameterType.ElectricalPowerDensity,
                    ParameterType.ElectricalResistivity, ParameterType.WireSize, ParameterType.ElectricalTemperature,
                    ParameterType.ElectricalCableTraySize, ParameterType.ElectricalConduitSize,
                    ParameterType.ElectricalDemandFactor, ParameterType.NumberOfPoles, ParameterType.LoadClassification } },
                { UnitGroup.Piping, new List<ParameterType> { ParameterType.PipingDensity, ParameterType.PipingFlow,
                    ParameterType.PipingFriction, ParameterType.PipingPressure, ParameterType.PipingTemperature,
                    ParameterType.PipingVelocity, ParameterType.PipingViscosity, ParameterType.PipeSize,
                    ParameterType.PipingRoughness, ParameterType.PipingVolume, ParameterType.PipeInsulationThickness,
                    ParameterType.PipingSlope, ParameterType.FixtureUnit } },
                { UnitGroup.Energy, new List<ParameterType> { ParameterType.HVACCoefficientOfHeatTransfer,
                    ParameterType.HVACThermalResistance, ParameterType.HVACThermalMass, ParameterType.HVACThermalConductivity,
                    ParameterType.HVACSpecificHeat, ParameterType.HVACSpecificHeatOfVaporization,
                    ParameterType.HVACPermeability, ParameterType.Energy } },
            };
            // A null document is treated like a project document, so Family Type is left out
            // instead of the call throwing. In a family document, Common grows from 14 to 15
            // entries, with FamilyType last, after YesNo.
            if (document != null && document.IsFamilyDocument)
                result[UnitGroup.Common].Add(ParameterType.FamilyType);
            // All six groups are present as keys whatever the document, and none of their lists is
            // empty.
            return result;
        }
    }
}
