/*
 * Turns Revit `ParameterType` and `DisplayUnitType` enum values into fixed upper-case text tokens
 * for a type catalog, and reports whether a parameter type carries a display unit at all. Each of
 * the three static methods is a self-contained switch lookup: one enum value goes in, and a string
 * or bool comes out. They share no state and need no call order. The sets of values they treat as
 * unitless overlap: the eleven types that `HasDisplayUnitType` rejects are the same ones that
 * `GetParameterTypeDescForTypeCatalog` maps to "OTHER". `Currency` is the exception, since it gets
 * its own "CURRENCY" token but is still reported as having no display unit.
 */
using GalleTor.Revit.UnitUtilities;
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// Stateless holder of static lookups, so callers use the methods directly and never need an
    /// instance. Changing a returned string changes every token this class emits for that enum
    /// value, because no other mapping for these values is kept here.
    /// </summary>
    public class HelpUtilsForTypeCatalog
    {

        /// <summary>
        /// Returns the catalog token for a parameter type by matching it in one switch. Every arm
        /// returns straight away, so the result is never built up or changed after a match. For
        /// example, `ParameterType.Length` gives "LENGTH" and `ParameterType.Text` gives "OTHER".
        /// Any value with no explicit case, including an out-of-range integer cast to the enum,
        /// falls to the default arm and also gives "OTHER".
        /// </summary>
        public static string GetParameterTypeDescForTypeCatalog(ParameterType parameterType)
        {
            // Fallback result, used only if something inside the try block throws. Every switch
            // arm returns on its own, so in normal flow this value is never the one returned. It
            // matches the default arm's "OTHER", so a caught exception gives the same answer as an
            // unknown type.
            var desc = "OTHER";
            // The try wraps the whole switch, and the empty catch below swallows any exception
            // without logging. Control then continues to the final return of `desc`, and callers
            // see "OTHER" instead of an exception.
            try
            {

                // Case order has no effect on the result. C# rejects a repeated case label at
                // compile time, so each enum value can be mapped in one place only. To add a type,
                // add one labelled case anywhere in the switch.
                switch (parameterType)
                {
                    // Most arms return the enum member name in upper snake case, for example
                    // `Angle` to "ANGLE". The arms that differ are marked where they occur,
                    // because a maintainer cannot guess those tokens from the member name.
                    case ParameterType.Angle:
                        return "ANGLE";
                    case ParameterType.Area:
                        return "AREA";
                    case ParameterType.AreaForce:
                        return "AREA_FORCE";
                    // Here the member name differs from the token. `AreaForcePerLength` becomes
                    // "AREA_SPRING_COEFFICIENT", one of a family of spring-coefficient tokens
                    // alongside `LinearForcePerLength`, `LinearForceLengthPerAngle`,
                    // `ForcePerLength` and `ForceLengthPerAngle` further down.
                    case ParameterType.AreaForcePerLength:
                        return "AREA_SPRING_COEFFICIENT";
                    case ParameterType.BarDiameter:
                        return "BAR_DIAMETER";
                    // `Acceleration` sits between the bar and cable-tray cases; its place in the
                    // list does not matter because switch arms are matched by value.
                    case ParameterType.Acceleration:
                        return "ACCELERATION";
                    // The electrical size types drop their "Electrical" prefix.
                    // `ElectricalCableTraySize` becomes "CABLETRAY_SIZE" with no underscore inside
                    // "CABLETRAY", and `ElectricalConduitSize` becomes "CONDUIT_SIZE".
                    case ParameterType.ElectricalCableTraySize:
                        return "CABLETRAY_SIZE";
                    case ParameterType.ElectricalConduitSize:
                        return "CONDUIT_SIZE";
                    // `Currency` gets its own token here, yet `HasDisplayUnitType` returns false
                    // for it. So a currency parameter has a type token but is reported as carrying
                    // no display unit.
                    case ParameterType.Currency:
                        return "CURRENCY";
                    // These eleven labels fall through together to one "OTHER" return. They are
                    // the same eleven types that `HasDisplayUnitType` lists as having no display
                    // unit. Adding a type here without adding it there, or the reverse, breaks
                    // that match.
                    case ParameterType.Text:
                    case ParameterType.Integer:
                    case ParameterType.Number:
                    case ParameterType.URL:
                    case ParameterType.Material:
                    case ParameterType.YesNo:
                    case ParameterType.NumberOfPoles:
                    case ParameterType.FixtureUnit:
                    case ParameterType.FamilyType:
                    case ParameterType.LoadClassification:
                    case ParameterType.Image:
                        return "OTHER";
                    // `CrackWidth` maps directly; the label and token differ only in case and
                    // underscore.
                    case ParameterType.CrackWidth:
                        return "CRACK_WIDTH";
                    // "DISPLACEMENT/DEFLECTION" is the only token returned by this method that
                    // contains a slash instead of an underscore. Any consumer that splits or
                    // validates tokens must allow for that character.
                    case ParameterType.DisplacementDeflection:
                        return "DISPLACEMENT/DEFLECTION";
                    // The electrical quantity types keep their "ELECTRICAL_" prefix in the token,
                    // unlike the two electrical size types above.
                    case ParameterType.ElectricalApparentPower:
                        return "ELECTRICAL_APPARENT_POWER";
                    case ParameterType.ElectricalCurrent:
                        return "ELECTRICAL_CURRENT";
                    case ParameterType.ElectricalDemandFactor:
                        return "ELECTRICAL_DEMAND_FACTOR";
                    case ParameterType.ElectricalFrequency:
                        return "ELECTRICAL_FREQUENCY";
                    case ParameterType.ElectricalIlluminance:
                        return "ELECTRICAL_ILLUMINANCE";
                    case ParameterType.ElectricalLuminousFlux:
                        return "ELECTRICAL_LUMINOUS_FLUX";
                    case ParameterType.ElectricalPotential:
                        return "ELECTRICAL_POTENTIAL";
                    case ParameterType.ElectricalPower:
                        return "ELECTRICAL_POWER";
                    case ParameterType.ElectricalPowerDensity:
                        return "ELECTRICAL_POWER_DENSITY";
                    case ParameterType.ElectricalTemperature:
                        return "ELECTRICAL_TEMPERATURE";
                    // `ColorTemperature` is placed among the electrical cases but its token has no
                    // "ELECTRICAL_" prefix. It is simply "COLOR_TEMPERATURE", so the prefix cannot
                    // be inferred from where a case sits in the list.
                    case ParameterType.ColorTemperature:
                        return "COLOR_TEMPERATURE";
                    case ParameterType.ElectricalEfficacy:
                        return "ELECTRICAL_EFFICACY";
                    case ParameterType.ElectricalWattage:
                        return "ELECTRICAL_WATTAGE";
                    case ParameterType.ElectricalLuminousIntensity:
                        return "ELECTRICAL_LUMINOUS_INTENSITY";
                    case ParameterType.ElectricalLuminance:
                        return "ELECTRICAL_LUMINANCE";
                    // The general physical quantities from here on map one to one from the member
                    // name.
                    case ParameterType.Energy:
                        return "ENERGY";
                    case ParameterType.Mass:
                        return "MASS";
                    case ParameterType.MassPerUnitLength:
                        return "MASS_PER_UNIT_LENGTH";
                    case ParameterType.MassDensity:
                        return "MASS_DENSITY";
                    case ParameterType.MassPerUnitArea:
                        return "MASS_PER_UNIT_AREA";
                    case ParameterType.Moment:
                        return "MOMENT";
                    case ParameterType.MomentOfInertia:
                        return "MOMENT_OF_INERTIA";
                    // `SurfaceArea` gets its own "SURFACE_AREA" token, separate from the "AREA"
                    // token returned for `Area`.
                    case ParameterType.SurfaceArea:
                        return "SURFACE_AREA";
                    // `Period` and `Pulsation` each map to their own single-word tokens.
                    case ParameterType.Period:
                        return "PERIOD";
                    case ParameterType.Pulsation:
                        return "PULSATION";
                    // The two pipe entries use "PIPE_", while the other piping quantities below
                    // use "PIPING_". For example, `PipeSize` gives "PIPE_SIZE" but `PipingFlow`
                    // gives "PIPING_FLOW".
                    case ParameterType.PipeInsulationThickness:
                        return "PIPE_INSULATION_THICKNESS";
                    case ParameterType.PipeSize:
                        return "PIPE_SIZE";
                    case ParameterType.PipingDensity:
                        return "PIPING_DENSITY";
                    case ParameterType.PipingFlow:
                        return "PIPING_FLOW";
                    case ParameterType.PipingFriction:
                        return "PIPING_FRICTION";
                    case ParameterType.PipingPressure:
                        return "PIPING_PRESSURE";
                    case ParameterType.PipingRoughness:
                        return "PIPING_ROUGHNESS";
                    case ParameterType.PipingSlope:
                        return "PIPING_SLOPE";
                    case ParameterType.PipingTemperature:
                        return "PIPING_TEMPERATURE";
                    case ParameterType.PipingVelocity:
                        return "PIPING_VELOCITY";
                    case ParameterType.PipingViscosity:
                        return "PIPING_VISCOSITY";
                    // `Force` is listed among the piping cases; since matching is by value, it
                    // still returns "FORCE" no matter where it sits.
                    case ParameterType.Force:
                        return "FORCE";
                    case ParameterType.PipingVolume:
                        return "PIPING_VOLUME";
                    // Reinforcement types keep the full "REINFORCEMENT_" prefix, so
                    // `ReinforcementAreaPerUnitLength` gives "REINFORCEMENT_AREA_PER_UNIT_LENGTH".
                    case ParameterType.ReinforcementArea:
                        return "REINFORCEMENT_AREA";
                    case ParameterType.ReinforcementAreaPerUnitLength:
                        return "REINFORCEMENT_AREA_PER_UNIT_LENGTH";
                    case ParameterType.ReinforcementCover:
                        return "REINFORCEMENT_COVER";
                    case ParameterType.ReinforcementLength:
                        return "REINFORCEMENT_LENGTH";
                    case ParameterType.ReinforcementSpacing:
                        return "REINFORCEMENT_SPACING";
                    case ParameterType.ReinforcementVolume:
                        return "REINFORCEMENT_VOLUME";
                    // `Rotation` and `Slope` have their own tokens, separate from "ANGLE".
                    case ParameterType.Rotation:
                        return "ROTATION";
                    // The section types keep the "SECTION_" prefix, giving "SECTION_AREA",
                    // "SECTION_DIMENSION", "SECTION_MODULUS" and "SECTION_PROPERTY".
                    case ParameterType.SectionArea:
                        return "SECTION_AREA";
                    case ParameterType.SectionDimension:
                        return "SECTION_DIMENSION";
                    case ParameterType.SectionModulus:
                        return "SECTION_MODULUS";
                    case ParameterType.SectionProperty:
                        return "SECTION_PROPERTY";
                    case ParameterType.Slope:
                        return "SLOPE";
                    case ParameterType.Stress:
                        return "STRESS";
                    // `StructuralFrequency` keeps its "STRUCTURAL_" prefix, unlike
                    // `StructuralVelocity` further down, which loses it.
                    case ParameterType.StructuralFrequency:
                        return "STRUCTURAL_FREQUENCY";
                    case ParameterType.LinearMoment:
                        return "LINEAR_MOMENT";
                    // `LinearForcePerLength` becomes "LINEAR_SPRING_COEFFICIENT", and
                    // `LinearForceLengthPerAngle` below becomes
                    // "ROTATIONAL_LINEAR_SPRING_COEFFICIENT". The "per angle" form maps to the
                    // rotational variant of the same spring token.
                    case ParameterType.LinearForcePerLength:
                        return "LINEAR_SPRING_COEFFICIENT";
                    case ParameterType.LinearForceLengthPerAngle:
                        return "ROTATIONAL_LINEAR_SPRING_COEFFICIENT";
                    // `LinearForce` and `LinearMoment` map one to one, without the
                    // spring-coefficient renaming used for their per-length forms.
                    case ParameterType.LinearForce:
                        return "LINEAR_FORCE";
                    case ParameterType.Length:
                        return "LENGTH";
                    // The token adds a word not in the member name: `ThermalExpansion` becomes
                    // "THERMAL_EXPANSION_COEFFICIENT".
                    case ParameterType.ThermalExpansion:
                        return "THERMAL_EXPANSION_COEFFICIENT";
                    // Every HVAC member gets an "HVAC_" prefix followed by the rest of its name in
                    // upper snake case. For example, `HVACHeatingLoadDividedByArea` becomes
                    // "HVAC_HEATING_LOAD_DIVIDED_BY_AREA".
                    case ParameterType.HVACViscosity:
                        return "HVAC_VISCOSITY";
                    case ParameterType.HVACVelocity:
                        return "HVAC_VELOCITY";
                    case ParameterType.HVACThermalResistance:
                        return "HVAC_THERMAL_RESISTANCE";
                    case ParameterType.HVACThermalMass:
                        return "HVAC_THERMAL_MASS";
                    case ParameterType.HVACAreaDividedByHeatingLoad:
                        return "HVAC_AREA_DIVIDED_BY_HEATING_LOAD";
                    case ParameterType.HVACTemperature:
                        return "HVAC_TEMPERATURE";
                    case ParameterType.HVACSpecificHeat:
                        return "HVAC_SPECIFIC_HEAT";
                    case ParameterType.HVACSlope:
                        return "HVAC_SLOPE";
                    case ParameterType.HVACRoughness:
                        return "HVAC_ROUGHNESS";
                    case ParameterType.HVACPressure:
                        return "HVAC_PRESSURE";
                    case ParameterType.HVACPowerDensity:
                        return "HVAC_POWER_DENSITY";
                    case ParameterType.HVACPower:
                        return "HVAC_POWER";
                    case ParameterType.HVACPermeability:
                        return "HVAC_PERMEABILITY";
                    case ParameterType.HVACHeatingLoadDividedByVolume:
                        return "HVAC_HEATING_LOAD_DIVIDED_BY_VOLUME";
                    case ParameterType.HVACHeatingLoadDividedByArea:
                        return "HVAC_HEATING_LOAD_DIVIDED_BY_AREA";
                    case ParameterType.HVACHeatingLoad:
                        return "HVAC_HEATING_LOAD";
                    case ParameterType.HVACHeatGain:
                        return "HVAC_HEAT_GAIN";
                    case ParameterType.HVACFriction:
                        return "HVAC_FRICTION";
                    case ParameterType.HVACFactor:
                        return "HVAC_FACTOR";
                    case ParameterType.HVACEnergy:
                        return "HVAC_ENERGY";
                    case ParameterType.HVACDuctSize:
                        return "HVAC_DUCT_SIZE";
                    case ParameterType.HVACDuctLiningThickness:
                        return "HVAC_DUCT_LINING_THICKNESS";
                    case ParameterType.HVACDuctInsulationThickness:
                        return "HVAC_DUCT_INSULATION_THICKNESS";
                    case ParameterType.HVACDensity:
                        return "HVAC_DENSITY";
                    case ParameterType.HVACCrossSection:
                        return "HVAC_CROSS_SECTION";
                    case ParameterType.HVACCoolingLoadDividedByVolume:
                        return "HVAC_COOLING_LOAD_DIVIDED_BY_VOLUME";
                    case ParameterType.HVACCoolingLoadDividedByArea:
                        return "HVAC_COOLING_LOAD_DIVIDED_BY_AREA";
                    case ParameterType.HVACCoolingLoad:
                        return "HVAC_COOLING_LOAD";
                    case ParameterType.HVACCoefficientOfHeatTransfer:
                        return "HVAC_COEFFICIENT_OF_HEAT_TRANSFER";
                    case ParameterType.HVACAreaDividedByCoolingLoad:
                        return "HVAC_AREA_DIVIDED_BY_COOLING_LOAD";
                    case ParameterType.HVACAirflowDividedByVolume:
                        return "HVAC_AIRFLOW_DIVIDED_BY_VOLUME";
                    case ParameterType.HVACAirflowDividedByCoolingLoad:
                        return "HVAC_AIRFLOW_DIVIDED_BY_COOLING_LOAD";
                    case ParameterType.HVACAirflowDensity:
                        return "HVAC_AIRFLOW_DENSITY";
                    // `HVACAirflow` splits "AIR" and "FLOW" into "HVAC_AIR_FLOW". The other
                    // airflow cases keep "AIRFLOW" as one word, as in "HVAC_AIRFLOW_DENSITY", so
                    // this token does not follow the pattern of its neighbours.
                    case ParameterType.HVACAirflow:
                        return "HVAC_AIR_FLOW";
                    // The point spring coefficients come from `ForcePerLength` and
                    // `ForceLengthPerAngle`. This matches the area and linear spring cases: force
                    // per length gives a spring token, and the "per angle" variant adds
                    // "ROTATIONAL_".
                    case ParameterType.ForcePerLength:
                        return "POINT_SPRING_COEFFICIENT";
                    case ParameterType.ForceLengthPerAngle:
                        return "ROTATIONAL_POINT_SPRING_COEFFICIENT";
                    // `HVACThermalConductivity` sits apart from the other HVAC cases but still
                    // follows the "HVAC_" prefix rule.
                    case ParameterType.HVACThermalConductivity:
                        return "HVAC_THERMAL_CONDUCTIVITY";
                    // `StructuralVelocity` loses its prefix and becomes plain "VELOCITY". No other
                    // case in this switch returns "VELOCITY", so that token always means this
                    // member.
                    case ParameterType.StructuralVelocity:
                        return "VELOCITY";
                    case ParameterType.WarpingConstant:
                        return "WARPING_CONSTANT";
                    // `WarpingConstant` and `WireSize` map one to one to their tokens.
                    case ParameterType.WireSize:
                        return "WIRE_SIZE";
                    // `Weight`, `WeightPerUnitLength` and `UnitWeight` each get their own tokens,
                    // separate from the "MASS" family.
                    case ParameterType.Weight:
                        return "WEIGHT";
                    case ParameterType.WeightPerUnitLength:
                        return "WEIGHT_PER_UNIT_LENGTH";
                    // `ElectricalResistivity` keeps the "ELECTRICAL_" prefix like the other
                    // electrical quantities.
                    case ParameterType.ElectricalResistivity:
                        return "ELECTRICAL_RESISTIVITY";
                    case ParameterType.HVACSpecificHeatOfVaporization:
                        return "HVAC_SPECIFIC_HEAT_OF_VAPORIZATION";
                    case ParameterType.UnitWeight:
                        return "UNIT_WEIGHT";
                    // `Volume` gives "VOLUME", separate from the "PIPING_VOLUME" and
                    // "REINFORCEMENT_VOLUME" tokens above.
                    case ParameterType.Volume:
                        return "VOLUME";
                    // Any parameter type not named above lands here, so new or unlisted enum
                    // members quietly become "OTHER" instead of failing. A maintainer adding a
                    // measurable type must add a case, or its token will be indistinguishable from
                    // text or integer parameters.
                    default:
                        return "OTHER";
                }
            }
            catch { }
            // Reached only when the try block throws, because every switch arm returns before this
            // line; it then returns the "OTHER" set at the start.
            return desc;
        }

        /// <summary>
        /// Returns the catalog unit token for a display unit type using one switch. It does not
        /// check whether the unit fits any parameter type. For example, `DUT_MILLIMETERS` gives
        /// "MILLIMETERS", and an unlisted value gives an empty string. Unlike the parameter-type
        /// method, its fallback is empty, not a word.
        /// </summary>
        public static string GetDisplayUnitTypeDescForTypeCatalog(DisplayUnitType dut)
        {
            // Fallback result, used only if the try block throws. It equals the default arm's
            // empty string, so an exception and an unknown unit look the same to callers.
            var desc = "";
            // As in the method above, an empty catch swallows any exception raised inside the
            // switch and passes control to the final return.
            try
            {
                    // Most arms strip the "DUT_" prefix and return the rest of the member name
                    // unchanged. The exceptions are the length formats that collapse into one
                    // token, marked below.
                    switch (dut)
                    {
                        // `DUT_UNDEFINED` and `DUT_CUSTOM` get the explicit tokens "UNDEFINED" and
                        // "CUSTOM". The empty string is kept only for values with no case at all.
                        case DisplayUnitType.DUT_UNDEFINED:
                            return "UNDEFINED";
                        case DisplayUnitType.DUT_CUSTOM:
                            return "CUSTOM";
                        case DisplayUnitType.DUT_METERS:
                            return "METERS";
                        case DisplayUnitType.DUT_CENTIMETERS:
                            return "CENTIMETERS";
                        case DisplayUnitType.DUT_MILLIMETERS:
                            return "MILLIMETERS";
                        // Decimal feet and feet-with-fractional-inches both give "FEET". The token
                        // names only the unit, not the display format, so the two formats cannot
                        // be told apart from the returned string.
                        case DisplayUnitType.DUT_DECIMAL_FEET:
                            return "FEET";
                        case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES:
                            return "FEET";
                        // Likewise, decimal and fractional inches both give "INCHES".
                        case DisplayUnitType.DUT_DECIMAL_INCHES:
                            return "INCHES";
                        case DisplayUnitType.DUT_FRACTIONAL_INCHES:
                            return "INCHES";
                        case DisplayUnitType.DUT_ACRES:
                            return "ACRES";
                        case DisplayUnitType.DUT_HECTARES:
                            return "HECTARES";
                        // The compound meters-and-centimeters format collapses to "METERS". This
                        // is the third case where two distinct display unit types share one token.
                        case DisplayUnitType.DUT_METERS_CENTIMETERS:
                            return "METERS";
                        case DisplayUnitType.DUT_CUBIC_YARDS:
                            return "CUBIC_YARDS";
                        case DisplayUnitType.DUT_SQUARE_FEET:
                            return "SQUARE_FEET";
                        case DisplayUnitType.DUT_SQUARE_METERS:
                            return "SQUARE_METERS";
                        case DisplayUnitType.DUT_CUBIC_FEET:
                            return "CUBIC_FEET";
                        case DisplayUnitType.DUT_CUBIC_METERS:
                            return "CUBIC_METERS";
                        // Unlike the length formats, the two angle formats keep separate tokens:
                        // "DECIMAL_DEGREES" and "DEGREES_AND_MINUTES".
                        case DisplayUnitType.DUT_DECIMAL_DEGREES:
                            return "DECIMAL_DEGREES";
                        case DisplayUnitType.DUT_DEGREES_AND_MINUTES:
                            return "DEGREES_AND_MINUTES";
                        // "GENERAL", "FIXED" and "PERCENTAGE" are returned exactly as named, with
                        // no unit added to them.
                        case DisplayUnitType.DUT_GENERAL:
                            return "GENERAL";
                        case DisplayUnitType.DUT_FIXED:
                            return "FIXED";
                        case DisplayUnitType.DUT_PERCENTAGE:
                            return "PERCENTAGE";
                        // Area and volume units follow the strip-the-prefix rule with no
                        // collapsing. For example, `DUT_CUBIC_MILLIMETERS` gives
                        // "CUBIC_MILLIMETERS".
                        case DisplayUnitType.DUT_SQUARE_INCHES:
                            return "SQUARE_INCHES";
                        case DisplayUnitType.DUT_SQUARE_CENTIMETERS:
                            return "SQUARE_CENTIMETERS";
                        case DisplayUnitType.DUT_SQUARE_MILLIMETERS:
                            return "SQUARE_MILLIMETERS";
                        case DisplayUnitType.DUT_CUBIC_INCHES:
                            return "CUBIC_INCHES";
                        case DisplayUnitType.DUT_CUBIC_CENTIMETERS:
                            return "CUBIC_CENTIMETERS";
                        case DisplayUnitType.DUT_CUBIC_MILLIMETERS:
                            return "CUBIC_MILLIMETERS";
                        case DisplayUnitType.DUT_LITERS:
                            return "LITERS";
                        case DisplayUnitType.DUT_GALLONS_US:
                            return "GALLONS_US";
                        case DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER:
                            return "KILOGRAMS_PER_CUBIC_METER";
                        case DisplayUnitType.DUT_POUNDS_MASS_PER_CUBIC_FOOT:
                            return "POUNDS_MASS_PER_CUBIC_FOOT";
                        case DisplayUnitType.DUT_POUNDS_MASS_PER_CUBIC_INCH:
                            return "POUNDS_MASS_PER_CUBIC_INCH";
                        // Energy units map one to one. `DUT_KILOJOULES` appears further down but
                        // follows the same rule.
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS:
                            return "BRITISH_THERMAL_UNITS";
                        case DisplayUnitType.DUT_CALORIES:
                            return "CALORIES";
                        case DisplayUnitType.DUT_KILOCALORIES:
                            return "KILOCALORIES";
                        case DisplayUnitType.DUT_JOULES:
                            return "JOULES";
                        case DisplayUnitType.DUT_KILOWATT_HOURS:
                            return "KILOWATT_HOURS";
                        case DisplayUnitType.DUT_THERMS:
                            return "THERMS";
                        // Some tokens contain digits, such as "INCHES_OF_WATER_PER_100FT" here and
                        // "FEET_OF_WATER_PER_100FT" below, because the enum names contain them.
                        case DisplayUnitType.DUT_INCHES_OF_WATER_PER_100FT:
                            return "INCHES_OF_WATER_PER_100FT";
                        case DisplayUnitType.DUT_PASCALS_PER_METER:
                            return "PASCALS_PER_METER";
                        // Power units, such as watts, kilowatts and the BTU and calorie rates,
                        // each get their own token.
                        case DisplayUnitType.DUT_WATTS:
                            return "WATTS";
                        case DisplayUnitType.DUT_KILOWATTS:
                            return "KILOWATTS";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_SECOND:
                            return "BRITISH_THERMAL_UNITS_PER_SECOND";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR:
                            return "BRITISH_THERMAL_UNITS_PER_HOUR";
                        case DisplayUnitType.DUT_CALORIES_PER_SECOND:
                            return "CALORIES_PER_SECOND";
                        case DisplayUnitType.DUT_KILOCALORIES_PER_SECOND:
                            return "KILOCALORIES_PER_SECOND";
                        case DisplayUnitType.DUT_WATTS_PER_SQUARE_FOOT:
                            return "WATTS_PER_SQUARE_FOOT";
                        case DisplayUnitType.DUT_WATTS_PER_SQUARE_METER:
                            return "WATTS_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_INCHES_OF_WATER:
                            return "INCHES_OF_WATER";
                        // Pressure units map one to one, so `DUT_KILOPASCALS` gives "KILOPASCALS"
                        // and `DUT_BARS` gives "BARS".
                        case DisplayUnitType.DUT_PASCALS:
                            return "PASCALS";
                        case DisplayUnitType.DUT_KILOPASCALS:
                            return "KILOPASCALS";
                        case DisplayUnitType.DUT_MEGAPASCALS:
                            return "MEGAPASCALS";
                        case DisplayUnitType.DUT_POUNDS_FORCE_PER_SQUARE_INCH:
                            return "POUNDS_FORCE_PER_SQUARE_INCH";
                        case DisplayUnitType.DUT_INCHES_OF_MERCURY:
                            return "INCHES_OF_MERCURY";
                        case DisplayUnitType.DUT_MILLIMETERS_OF_MERCURY:
                            return "MILLIMETERS_OF_MERCURY";
                        case DisplayUnitType.DUT_ATMOSPHERES:
                            return "ATMOSPHERES";
                        case DisplayUnitType.DUT_BARS:
                            return "BARS";
                        // Each temperature scale keeps its own token. The matching inverse scales
                        // appear later as "INV_FAHRENHEIT" and "INV_CELSIUS".
                        case DisplayUnitType.DUT_FAHRENHEIT:
                            return "FAHRENHEIT";
                        case DisplayUnitType.DUT_CELSIUS:
                            return "CELSIUS";
                        case DisplayUnitType.DUT_KELVIN:
                            return "KELVIN";
                        case DisplayUnitType.DUT_RANKINE:
                            return "RANKINE";
                        // Velocity and flow units follow the same strip-the-prefix rule.
                        case DisplayUnitType.DUT_FEET_PER_MINUTE:
                            return "FEET_PER_MINUTE";
                        case DisplayUnitType.DUT_METERS_PER_SECOND:
                            return "METERS_PER_SECOND";
                        case DisplayUnitType.DUT_CENTIMETERS_PER_MINUTE:
                            return "CENTIMETERS_PER_MINUTE";
                        case DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE:
                            return "CUBIC_FEET_PER_MINUTE";
                        case DisplayUnitType.DUT_LITERS_PER_SECOND:
                            return "LITERS_PER_SECOND";
                        case DisplayUnitType.DUT_CUBIC_METERS_PER_SECOND:
                            return "CUBIC_METERS_PER_SECOND";
                        case DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR:
                            return "CUBIC_METERS_PER_HOUR";
                        case DisplayUnitType.DUT_GALLONS_US_PER_MINUTE:
                            return "GALLONS_US_PER_MINUTE";
                        case DisplayUnitType.DUT_GALLONS_US_PER_HOUR:
                            return "GALLONS_US_PER_HOUR";
                        // Electrical current and potential units each keep their own token,
                        // including the kilo and milli forms.
                        case DisplayUnitType.DUT_AMPERES:
                            return "AMPERES";
                        case DisplayUnitType.DUT_KILOAMPERES:
                            return "KILOAMPERES";
                        case DisplayUnitType.DUT_MILLIAMPERES:
                            return "MILLIAMPERES";
                        case DisplayUnitType.DUT_VOLTS:
                            return "VOLTS";
                        case DisplayUnitType.DUT_KILOVOLTS:
                            return "KILOVOLTS";
                        case DisplayUnitType.DUT_MILLIVOLTS:
                            return "MILLIVOLTS";
                        // `DUT_HERTZ` and `DUT_CYCLES_PER_SECOND` are kept as two different
                        // tokens, even though both are frequency units.
                        case DisplayUnitType.DUT_HERTZ:
                            return "HERTZ";
                        case DisplayUnitType.DUT_CYCLES_PER_SECOND:
                            return "CYCLES_PER_SECOND";
                        // The lighting units, such as lux, footcandles, candelas and lumens, each
                        // map one to one.
                        case DisplayUnitType.DUT_LUX:
                            return "LUX";
                        case DisplayUnitType.DUT_FOOTCANDLES:
                            return "FOOTCANDLES";
                        case DisplayUnitType.DUT_FOOTLAMBERTS:
                            return "FOOTLAMBERTS";
                        case DisplayUnitType.DUT_CANDELAS_PER_SQUARE_METER:
                            return "CANDELAS_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_CANDELAS:
                            return "CANDELAS";
                        case DisplayUnitType.DUT_CANDLEPOWER:
                            return "CANDLEPOWER";
                        case DisplayUnitType.DUT_LUMENS:
                            return "LUMENS";
                        case DisplayUnitType.DUT_VOLT_AMPERES:
                            return "VOLT_AMPERES";
                        case DisplayUnitType.DUT_KILOVOLT_AMPERES:
                            return "KILOVOLT_AMPERES";
                        case DisplayUnitType.DUT_HORSEPOWER:
                            return "HORSEPOWER";
                        // Force units begin here. The following blocks cover force per length,
                        // force per area, moment and moment per length, each using the same
                        // name-stripping rule.
                        case DisplayUnitType.DUT_NEWTONS:
                            return "NEWTONS";
                        case DisplayUnitType.DUT_DECANEWTONS:
                            return "DECANEWTONS";
                        case DisplayUnitType.DUT_KILONEWTONS:
                            return "KILONEWTONS";
                        case DisplayUnitType.DUT_MEGANEWTONS:
                            return "MEGANEWTONS";
                        case DisplayUnitType.DUT_KIPS:
                            return "KIPS";
                        case DisplayUnitType.DUT_KILOGRAMS_FORCE:
                            return "KILOGRAMS_FORCE";
                        case DisplayUnitType.DUT_TONNES_FORCE:
                            return "TONNES_FORCE";
                        case DisplayUnitType.DUT_POUNDS_FORCE:
                            return "POUNDS_FORCE";
                        case DisplayUnitType.DUT_NEWTONS_PER_METER:
                            return "NEWTONS_PER_METER";
                        case DisplayUnitType.DUT_DECANEWTONS_PER_METER:
                            return "DECANEWTONS_PER_METER";
                        case DisplayUnitType.DUT_KILONEWTONS_PER_METER:
                            return "KILONEWTONS_PER_METER";
                        case DisplayUnitType.DUT_MEGANEWTONS_PER_METER:
                            return "MEGANEWTONS_PER_METER";
                        case DisplayUnitType.DUT_KIPS_PER_FOOT:
                            return "KIPS_PER_FOOT";
                        case DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_METER:
                            return "KILOGRAMS_FORCE_PER_METER";
                        case DisplayUnitType.DUT_TONNES_FORCE_PER_METER:
                            return "TONNES_FORCE_PER_METER";
                        case DisplayUnitType.DUT_POUNDS_FORCE_PER_FOOT:
                            return "POUNDS_FORCE_PER_FOOT";
                        case DisplayUnitType.DUT_NEWTONS_PER_SQUARE_METER:
                            return "NEWTONS_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_DECANEWTONS_PER_SQUARE_METER:
                            return "DECANEWTONS_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_METER:
                            return "KILONEWTONS_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_MEGANEWTONS_PER_SQUARE_METER:
                            return "MEGANEWTONS_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_KIPS_PER_SQUARE_FOOT:
                            return "KIPS_PER_SQUARE_FOOT";
                        case DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_SQUARE_METER:
                            return "KILOGRAMS_FORCE_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_TONNES_FORCE_PER_SQUARE_METER:
                            return "TONNES_FORCE_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_POUNDS_FORCE_PER_SQUARE_FOOT:
                            return "POUNDS_FORCE_PER_SQUARE_FOOT";
                        case DisplayUnitType.DUT_NEWTON_METERS:
                            return "NEWTON_METERS";
                        case DisplayUnitType.DUT_DECANEWTON_METERS:
                            return "DECANEWTON_METERS";
                        case DisplayUnitType.DUT_KILONEWTON_METERS:
                            return "KILONEWTON_METERS";
                        case DisplayUnitType.DUT_MEGANEWTON_METERS:
                            return "MEGANEWTON_METERS";
                        case DisplayUnitType.DUT_KIP_FEET:
                            return "KIP_FEET";
                        case DisplayUnitType.DUT_KILOGRAM_FORCE_METERS:
                            return "KILOGRAM_FORCE_METERS";
                        case DisplayUnitType.DUT_TONNE_FORCE_METERS:
                            return "TONNE_FORCE_METERS";
                        case DisplayUnitType.DUT_POUND_FORCE_FEET:
                            return "POUND_FORCE_FEET";
                        // The flexibility units, written as length, area or volume per force, keep
                        // their "PER" phrasing in the token.
                        case DisplayUnitType.DUT_METERS_PER_KILONEWTON:
                            return "METERS_PER_KILONEWTON";
                        case DisplayUnitType.DUT_FEET_PER_KIP:
                            return "FEET_PER_KIP";
                        case DisplayUnitType.DUT_SQUARE_METERS_PER_KILONEWTON:
                            return "SQUARE_METERS_PER_KILONEWTON";
                        case DisplayUnitType.DUT_SQUARE_FEET_PER_KIP:
                            return "SQUARE_FEET_PER_KIP";
                        case DisplayUnitType.DUT_CUBIC_METERS_PER_KILONEWTON:
                            return "CUBIC_METERS_PER_KILONEWTON";
                        case DisplayUnitType.DUT_CUBIC_FEET_PER_KIP:
                            return "CUBIC_FEET_PER_KIP";
                        // Inverse units keep the "INV_" prefix from the enum name, so
                        // `DUT_INV_KIPS` gives "INV_KIPS".
                        case DisplayUnitType.DUT_INV_KILONEWTONS:
                            return "INV_KILONEWTONS";
                        case DisplayUnitType.DUT_INV_KIPS:
                            return "INV_KIPS";
                        case DisplayUnitType.DUT_FEET_OF_WATER_PER_100FT:
                            return "FEET_OF_WATER_PER_100FT";
                        case DisplayUnitType.DUT_FEET_OF_WATER:
                            return "FEET_OF_WATER";
                        // Viscosity units map one to one, so `DUT_CENTIPOISES` gives
                        // "CENTIPOISES".
                        case DisplayUnitType.DUT_PASCAL_SECONDS:
                            return "PASCAL_SECONDS";
                        case DisplayUnitType.DUT_POUNDS_MASS_PER_FOOT_SECOND:
                            return "POUNDS_MASS_PER_FOOT_SECOND";
                        case DisplayUnitType.DUT_CENTIPOISES:
                            return "CENTIPOISES";
                        case DisplayUnitType.DUT_FEET_PER_SECOND:
                            return "FEET_PER_SECOND";
                        case DisplayUnitType.DUT_KIPS_PER_SQUARE_INCH:
                            return "KIPS_PER_SQUARE_INCH";
                        case DisplayUnitType.DUT_KILONEWTONS_PER_CUBIC_METER:
                            return "KILONEWTONS_PER_CUBIC_METER";
                        case DisplayUnitType.DUT_POUNDS_FORCE_PER_CUBIC_FOOT:
                            return "POUNDS_FORCE_PER_CUBIC_FOOT";
                        case DisplayUnitType.DUT_KIPS_PER_CUBIC_INCH:
                            return "KIPS_PER_CUBIC_INCH";
                        case DisplayUnitType.DUT_INV_FAHRENHEIT:
                            return "INV_FAHRENHEIT";
                        case DisplayUnitType.DUT_INV_CELSIUS:
                            return "INV_CELSIUS";
                        case DisplayUnitType.DUT_NEWTON_METERS_PER_METER:
                            return "NEWTON_METERS_PER_METER";
                        case DisplayUnitType.DUT_DECANEWTON_METERS_PER_METER:
                            return "DECANEWTON_METERS_PER_METER";
                        case DisplayUnitType.DUT_KILONEWTON_METERS_PER_METER:
                            return "KILONEWTON_METERS_PER_METER";
                        case DisplayUnitType.DUT_MEGANEWTON_METERS_PER_METER:
                            return "MEGANEWTON_METERS_PER_METER";
                        case DisplayUnitType.DUT_KIP_FEET_PER_FOOT:
                            return "KIP_FEET_PER_FOOT";
                        case DisplayUnitType.DUT_KILOGRAM_FORCE_METERS_PER_METER:
                            return "KILOGRAM_FORCE_METERS_PER_METER";
                        case DisplayUnitType.DUT_TONNE_FORCE_METERS_PER_METER:
                            return "TONNE_FORCE_METERS_PER_METER";
                        case DisplayUnitType.DUT_POUND_FORCE_FEET_PER_FOOT:
                            return "POUND_FORCE_FEET_PER_FOOT";
                        case DisplayUnitType.DUT_POUNDS_MASS_PER_FOOT_HOUR:
                            return "POUNDS_MASS_PER_FOOT_HOUR";
                        case DisplayUnitType.DUT_KIPS_PER_INCH:
                            return "KIPS_PER_INCH";
                        case DisplayUnitType.DUT_KIPS_PER_CUBIC_FOOT:
                            return "KIPS_PER_CUBIC_FOOT";
                        // The rotational stiffness units keep both their "PER_DEGREE" and
                        // "PER_DEGREE_PER_FOOT" or "PER_DEGREE_PER_METER" parts unchanged.
                        case DisplayUnitType.DUT_KIP_FEET_PER_DEGREE:
                            return "KIP_FEET_PER_DEGREE";
                        case DisplayUnitType.DUT_KILONEWTON_METERS_PER_DEGREE:
                            return "KILONEWTON_METERS_PER_DEGREE";
                        case DisplayUnitType.DUT_KIP_FEET_PER_DEGREE_PER_FOOT:
                            return "KIP_FEET_PER_DEGREE_PER_FOOT";
                        case DisplayUnitType.DUT_KILONEWTON_METERS_PER_DEGREE_PER_METER:
                            return "KILONEWTON_METERS_PER_DEGREE_PER_METER";
                        // Heat-transfer coefficient units, both metric and BTU-based, map one to
                        // one.
                        case DisplayUnitType.DUT_WATTS_PER_SQUARE_METER_KELVIN:
                            return "WATTS_PER_SQUARE_METER_KELVIN";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT_FAHRENHEIT:
                            return "BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT_FAHRENHEIT";
                        case DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_SQUARE_FOOT:
                            return "CUBIC_FEET_PER_MINUTE_SQUARE_FOOT";
                        case DisplayUnitType.DUT_LITERS_PER_SECOND_SQUARE_METER:
                            return "LITERS_PER_SECOND_SQUARE_METER";
                        // The ratio and rise-over slope units each have their own token, such as
                        // "RATIO_12" or "RISE_OVER_MMS". Together with "SLOPE_DEGREES", they keep
                        // every slope display format separate.
                        case DisplayUnitType.DUT_RATIO_10:
                            return "RATIO_10";
                        case DisplayUnitType.DUT_RATIO_12:
                            return "RATIO_12";
                        case DisplayUnitType.DUT_SLOPE_DEGREES:
                            return "SLOPE_DEGREES";
                        case DisplayUnitType.DUT_RISE_OVER_INCHES:
                            return "RISE_OVER_INCHES";
                        case DisplayUnitType.DUT_RISE_OVER_FOOT:
                            return "RISE_OVER_FOOT";
                        case DisplayUnitType.DUT_RISE_OVER_MMS:
                            return "RISE_OVER_MMS";
                        case DisplayUnitType.DUT_WATTS_PER_CUBIC_FOOT:
                            return "WATTS_PER_CUBIC_FOOT";
                        case DisplayUnitType.DUT_WATTS_PER_CUBIC_METER:
                            return "WATTS_PER_CUBIC_METER";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT:
                            return "BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_CUBIC_FOOT:
                            return "BRITISH_THERMAL_UNITS_PER_HOUR_CUBIC_FOOT";
                        // The refrigeration-based HVAC units keep "TON_OF_REFRIGERATION" in full
                        // in their tokens.
                        case DisplayUnitType.DUT_TON_OF_REFRIGERATION:
                            return "TON_OF_REFRIGERATION";
                        case DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_CUBIC_FOOT:
                            return "CUBIC_FEET_PER_MINUTE_CUBIC_FOOT";
                        case DisplayUnitType.DUT_LITERS_PER_SECOND_CUBIC_METER:
                            return "LITERS_PER_SECOND_CUBIC_METER";
                        case DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_TON_OF_REFRIGERATION:
                            return "CUBIC_FEET_PER_MINUTE_TON_OF_REFRIGERATION";
                        case DisplayUnitType.DUT_LITERS_PER_SECOND_KILOWATTS:
                            return "LITERS_PER_SECOND_KILOWATTS";
                        case DisplayUnitType.DUT_SQUARE_FEET_PER_TON_OF_REFRIGERATION:
                            return "SQUARE_FEET_PER_TON_OF_REFRIGERATION";
                        case DisplayUnitType.DUT_SQUARE_METERS_PER_KILOWATTS:
                            return "SQUARE_METERS_PER_KILOWATTS";
                        // "CURRENCY" is returned for the currency unit even though
                        // `HasDisplayUnitType` says a `Currency` parameter has no display unit.
                        // The two methods are independent, and neither checks the other.
                        case DisplayUnitType.DUT_CURRENCY:
                            return "CURRENCY";
                        case DisplayUnitType.DUT_LUMENS_PER_WATT:
                            return "LUMENS_PER_WATT";
                        case DisplayUnitType.DUT_SQUARE_FEET_PER_THOUSAND_BRITISH_THERMAL_UNITS_PER_HOUR:
                            return "SQUARE_FEET_PER_THOUSAND_BRITISH_THERMAL_UNITS_PER_HOUR";
                        case DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_CENTIMETER:
                            return "KILONEWTONS_PER_SQUARE_CENTIMETER";
                        case DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER:
                            return "NEWTONS_PER_SQUARE_MILLIMETER";
                        case DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_MILLIMETER:
                            return "KILONEWTONS_PER_SQUARE_MILLIMETER";
                        // "RISE_OVER_120_INCHES" and "RISE_OVER_10_FEET" add to the slope tokens
                        // listed earlier.
                        case DisplayUnitType.DUT_RISE_OVER_120_INCHES:
                            return "RISE_OVER_120_INCHES";
                        // "1_RATIO" is the only token here that begins with a digit, taken
                        // directly from the enum name after the prefix is removed.
                        case DisplayUnitType.DUT_1_RATIO:
                            return "1_RATIO";
                        case DisplayUnitType.DUT_RISE_OVER_10_FEET:
                            return "RISE_OVER_10_FEET";
                        // Thermal resistance and thermal mass units follow the same rule.
                        case DisplayUnitType.DUT_HOUR_SQUARE_FOOT_FAHRENHEIT_PER_BRITISH_THERMAL_UNIT:
                            return "HOUR_SQUARE_FOOT_FAHRENHEIT_PER_BRITISH_THERMAL_UNIT";
                        case DisplayUnitType.DUT_SQUARE_METER_KELVIN_PER_WATT:
                            return "SQUARE_METER_KELVIN_PER_WATT";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNIT_PER_FAHRENHEIT:
                            return "BRITISH_THERMAL_UNIT_PER_FAHRENHEIT";
                        case DisplayUnitType.DUT_JOULES_PER_KELVIN:
                            return "JOULES_PER_KELVIN";
                        case DisplayUnitType.DUT_KILOJOULES_PER_KELVIN:
                            return "KILOJOULES_PER_KELVIN";
                        // Mass units keep a "MASS" suffix to separate them from force units with
                        // similar names. For example, `DUT_KILOGRAMS_MASS` gives "KILOGRAMS_MASS",
                        // while `DUT_KILOGRAMS_FORCE` gives "KILOGRAMS_FORCE".
                        case DisplayUnitType.DUT_KILOGRAMS_MASS:
                            return "KILOGRAMS_MASS";
                        case DisplayUnitType.DUT_TONNES_MASS:
                            return "TONNES_MASS";
                        case DisplayUnitType.DUT_POUNDS_MASS:
                            return "POUNDS_MASS";
                        // Acceleration units map one to one, from meters up to miles per second
                        // squared.
                        case DisplayUnitType.DUT_METERS_PER_SECOND_SQUARED:
                            return "METERS_PER_SECOND_SQUARED";
                        case DisplayUnitType.DUT_KILOMETERS_PER_SECOND_SQUARED:
                            return "KILOMETERS_PER_SECOND_SQUARED";
                        case DisplayUnitType.DUT_INCHES_PER_SECOND_SQUARED:
                            return "INCHES_PER_SECOND_SQUARED";
                        case DisplayUnitType.DUT_FEET_PER_SECOND_SQUARED:
                            return "FEET_PER_SECOND_SQUARED";
                        case DisplayUnitType.DUT_MILES_PER_SECOND_SQUARED:
                            return "MILES_PER_SECOND_SQUARED";
                        // The fourth-power and sixth-power length units give tokens such as
                        // "MILLIMETERS_TO_THE_FOURTH_POWER".
                        case DisplayUnitType.DUT_FEET_TO_THE_FOURTH_POWER:
                            return "FEET_TO_THE_FOURTH_POWER";
                        case DisplayUnitType.DUT_INCHES_TO_THE_FOURTH_POWER:
                            return "INCHES_TO_THE_FOURTH_POWER";
                        case DisplayUnitType.DUT_MILLIMETERS_TO_THE_FOURTH_POWER:
                            return "MILLIMETERS_TO_THE_FOURTH_POWER";
                        case DisplayUnitType.DUT_CENTIMETERS_TO_THE_FOURTH_POWER:
                            return "CENTIMETERS_TO_THE_FOURTH_POWER";
                        case DisplayUnitType.DUT_METERS_TO_THE_FOURTH_POWER:
                            return "METERS_TO_THE_FOURTH_POWER";
                        case DisplayUnitType.DUT_FEET_TO_THE_SIXTH_POWER:
                            return "FEET_TO_THE_SIXTH_POWER";
                        case DisplayUnitType.DUT_INCHES_TO_THE_SIXTH_POWER:
                            return "INCHES_TO_THE_SIXTH_POWER";
                        case DisplayUnitType.DUT_MILLIMETERS_TO_THE_SIXTH_POWER:
                            return "MILLIMETERS_TO_THE_SIXTH_POWER";
                        case DisplayUnitType.DUT_CENTIMETERS_TO_THE_SIXTH_POWER:
                            return "CENTIMETERS_TO_THE_SIXTH_POWER";
                        case DisplayUnitType.DUT_METERS_TO_THE_SIXTH_POWER:
                            return "METERS_TO_THE_SIXTH_POWER";
                        // The area-per-length units, which pair with reinforcement area per unit
                        // length, each have their own token.
                        case DisplayUnitType.DUT_SQUARE_FEET_PER_FOOT:
                            return "SQUARE_FEET_PER_FOOT";
                        case DisplayUnitType.DUT_SQUARE_INCHES_PER_FOOT:
                            return "SQUARE_INCHES_PER_FOOT";
                        case DisplayUnitType.DUT_SQUARE_MILLIMETERS_PER_METER:
                            return "SQUARE_MILLIMETERS_PER_METER";
                        case DisplayUnitType.DUT_SQUARE_CENTIMETERS_PER_METER:
                            return "SQUARE_CENTIMETERS_PER_METER";
                        case DisplayUnitType.DUT_SQUARE_METERS_PER_METER:
                            return "SQUARE_METERS_PER_METER";
                        case DisplayUnitType.DUT_KILOGRAMS_MASS_PER_METER:
                            return "KILOGRAMS_MASS_PER_METER";
                        case DisplayUnitType.DUT_POUNDS_MASS_PER_FOOT:
                            return "POUNDS_MASS_PER_FOOT";
                        // Radians and grads are separate from the degree tokens above, and
                        // "RADIANS_PER_SECOND" is separate from "RADIANS".
                        case DisplayUnitType.DUT_RADIANS:
                            return "RADIANS";
                        case DisplayUnitType.DUT_GRADS:
                            return "GRADS";
                        case DisplayUnitType.DUT_RADIANS_PER_SECOND:
                            return "RADIANS_PER_SECOND";
                        // Time units return the text after "DUT_" exactly as spelled in the enum
                        // member name.
                        case DisplayUnitType.DUT_MILISECONDS:
                            return "MILISECONDS";
                        case DisplayUnitType.DUT_SECONDS:
                            return "SECONDS";
                        case DisplayUnitType.DUT_MINUTES:
                            return "MINUTES";
                        case DisplayUnitType.DUT_HOURS:
                            return "HOURS";
                        // The speed units for kilometers and miles per hour map one to one.
                        case DisplayUnitType.DUT_KILOMETERS_PER_HOUR:
                            return "KILOMETERS_PER_HOUR";
                        case DisplayUnitType.DUT_MILES_PER_HOUR:
                            return "MILES_PER_HOUR";
                        case DisplayUnitType.DUT_KILOJOULES:
                            return "KILOJOULES";
                        case DisplayUnitType.DUT_KILOGRAMS_MASS_PER_SQUARE_METER:
                            return "KILOGRAMS_MASS_PER_SQUARE_METER";
                        case DisplayUnitType.DUT_POUNDS_MASS_PER_SQUARE_FOOT:
                            return "POUNDS_MASS_PER_SQUARE_FOOT";
                        // Thermal conductivity, specific heat and permeability units keep their
                        // long compound names.
                        case DisplayUnitType.DUT_WATTS_PER_METER_KELVIN:
                            return "WATTS_PER_METER_KELVIN";
                        case DisplayUnitType.DUT_JOULES_PER_GRAM_CELSIUS:
                            return "JOULES_PER_GRAM_CELSIUS";
                        case DisplayUnitType.DUT_JOULES_PER_GRAM:
                            return "JOULES_PER_GRAM";
                        case DisplayUnitType.DUT_NANOGRAMS_PER_PASCAL_SECOND_SQUARE_METER:
                            return "NANOGRAMS_PER_PASCAL_SECOND_SQUARE_METER";
                        case DisplayUnitType.DUT_OHM_METERS:
                            return "OHM_METERS";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_FOOT_FAHRENHEIT:
                            return "BRITISH_THERMAL_UNITS_PER_HOUR_FOOT_FAHRENHEIT";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_POUND_FAHRENHEIT:
                            return "BRITISH_THERMAL_UNITS_PER_POUND_FAHRENHEIT";
                        case DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_POUND:
                            return "BRITISH_THERMAL_UNITS_PER_POUND";
                        case DisplayUnitType.DUT_GRAINS_PER_HOUR_SQUARE_FOOT_INCH_MERCURY:
                            return "GRAINS_PER_HOUR_SQUARE_FOOT_INCH_MERCURY";
                        // "PER_MILLE" and "DECIMETERS" are plain one-to-one tokens.
                        case DisplayUnitType.DUT_PER_MILLE:
                            return "PER_MILLE";
                        case DisplayUnitType.DUT_DECIMETERS:
                            return "DECIMETERS";
                        // Specific heat and thermal expansion units in both metric and imperial
                        // forms each get a token.
                        case DisplayUnitType.DUT_JOULES_PER_KILOGRAM_CELSIUS:
                            return "JOULES_PER_KILOGRAM_CELSIUS";
                        case DisplayUnitType.DUT_MICROMETERS_PER_METER_CELSIUS:
                            return "MICROMETERS_PER_METER_CELSIUS";
                        case DisplayUnitType.DUT_MICROINCHES_PER_INCH_FAHRENHEIT:
                            return "MICROINCHES_PER_INCH_FAHRENHEIT";
                        // The US ton mass and force units each get their own token. This is the
                        // last explicit case before the default.
                        case DisplayUnitType.DUT_USTONNES_MASS:
                            return "USTONNES_MASS";
                        case DisplayUnitType.DUT_USTONNES_FORCE:
                            return "USTONNES_FORCE";
                        // Any display unit type without a case, including one cast from an
                        // out-of-range integer, returns an empty string. Callers therefore get no
                        // unit token instead of a placeholder word.
                        default:
                            return "";
                    }
            }
            catch { }
            // Reached only if the try block throws; it then returns the empty string set at the
            // start of the method.
            return desc;
        }

        /// <summary>
        /// Returns whether a parameter type carries a display unit. The answer is false for eleven
        /// unitless types and for `Currency`; every other value returns true. For example,
        /// `ParameterType.Text` returns false and `ParameterType.HVACAirflow` returns true. Any
        /// type with no case falls to the default and counts as having a unit.
        /// </summary>
        public static bool HasDisplayUnitType(ParameterType parameterType)
        {
            // An empty catch swallows any exception, and control then reaches the final `return
            // true`. So the fallback, the same as the default arm, treats an unknown case as
            // unit-bearing.
            try
            {
                switch (parameterType)
                {
                    // These eleven labels are the same ones that
                    // `GetParameterTypeDescForTypeCatalog` maps together to "OTHER". If a type is
                    // added to one list but not the other, the two methods stop agreeing on which
                    // types are unitless.
                    case ParameterType.Text:
                    case ParameterType.Integer:
                    case ParameterType.Number:
                    case ParameterType.URL:
                    case ParameterType.Material:
                    case ParameterType.YesNo:
                    case ParameterType.NumberOfPoles:
                    case ParameterType.FixtureUnit:
                    case ParameterType.FamilyType:
                    case ParameterType.LoadClassification:
                    case ParameterType.Image:
                        return false;
                    // Each explicit true arm from here through `ElectricalWattage` gives the same
                    // answer the default arm would. Removing any of them would not change the
                    // result, and adding a measurable type needs no new case here.
                    case ParameterType.Length:
                        return true;
                    case ParameterType.Stress:
                        return true;
                    case ParameterType.Force:
                        return true;
                    case ParameterType.Angle:
                        return true;
                    case ParameterType.Slope:
                        return true;
                    case ParameterType.Rotation:
                        return true;
                    case ParameterType.PipeSize:
                        return true;
                    case ParameterType.AreaForce:
                        return true;
                    case ParameterType.Area:
                        return true;
                    case ParameterType.BarDiameter:
                        return true;
                    case ParameterType.ElectricalWattage:
                        return true;
                    // `Currency` is the only labelled type outside the first group that returns
                    // false. As a result, it has its own "CURRENCY" type token but is reported as
                    // having no display unit.
                    case ParameterType.Currency:
                        return false;
                    // Every type not listed returns true, including one that the parameter-type
                    // method sends to its default "OTHER" branch. So "OTHER" from that method does
                    // not by itself mean false here.
                    default:
                        return true;
                }
            }
            catch { }
            // Reached only if the try block throws. It returns the same true as the default arm.
            return true;
        }
    }
}
