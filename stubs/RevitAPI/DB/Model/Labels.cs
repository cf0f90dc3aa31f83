// Stand-in for the Revit API (LabelUtils): the English user-interface labels of built-in parameters, parameter
// groups, parameter types and display units; names without a label of their own are spelt out from the enum name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Autodesk.Revit.DB
{
    public static partial class LabelUtils
    {
        static readonly Dictionary<BuiltInParameter, string> parameters = new Dictionary<BuiltInParameter, string>
        {
            { BuiltInParameter.ALL_MODEL_MARK, "Mark" }, { BuiltInParameter.ALL_MODEL_TYPE_NAME, "Type Name" }, { BuiltInParameter.SYMBOL_NAME_PARAM, "Type Name" },
            { BuiltInParameter.ELEM_FAMILY_PARAM, "Family" }, { BuiltInParameter.ELEM_TYPE_PARAM, "Type" }, { BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM, "Family and Type" },
            { BuiltInParameter.SYMBOL_ID_PARAM, "Type Id" }, { BuiltInParameter.DATUM_TEXT, "Name" }, { BuiltInParameter.FAMILY_LEVEL_PARAM, "Level" },
            { BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, "Reference Level" }, { BuiltInParameter.INSTANCE_ELEVATION_PARAM, "Elevation" },
            { BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, "Offset" }, { BuiltInParameter.PHASE_CREATED, "Phase Created" },
            { BuiltInParameter.WALL_USER_HEIGHT_PARAM, "Unconnected Height" }, { BuiltInParameter.WALL_ATTR_WIDTH_PARAM, "Width" },
            { BuiltInParameter.WALL_BASE_CONSTRAINT, "Base Constraint" }, { BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT, "Structural" },
            { BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM, "Thickness" }, { BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM, "Default Thickness" },
            { BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL, "Structural" }, { BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM, "Thickness" },
            { BuiltInParameter.ROOM_NAME, "Name" }, { BuiltInParameter.ROOM_NUMBER, "Number" }, { BuiltInParameter.ROOM_DEPARTMENT, "Department" },
            { BuiltInParameter.RBS_SYSTEM_NAME_PARAM, "System Name" }, { BuiltInParameter.ROOM_PHASE, "Phase" }, { BuiltInParameter.SPACE_ZONE_NAME, "Zone" },
            { BuiltInParameter.VIEW_PHASE, "Phase" }, { BuiltInParameter.HOST_VOLUME_COMPUTED, "Volume" }, { BuiltInParameter.IFC_GUID, "IfcGUID" },
            { BuiltInParameter.CASEWORK_WIDTH, "Width" }, { BuiltInParameter.CASEWORK_HEIGHT, "Height" }, { BuiltInParameter.ELEM_ROTATION_PARAM, "Rotation" },
            { BuiltInParameter.RBS_ELEM_DESCRIPTION_PARAM, "Description" }, { BuiltInParameter.RBS_CONNECTOR_DIAMETER_PARAM, "Diameter" },
            { BuiltInParameter.RBS_CONNECTOR_WIDTH_PARAM, "Width" }, { BuiltInParameter.RBS_CONNECTOR_HEIGHT_PARAM, "Height" },
            { BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, "Diameter" }, { BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, "Diameter" },
            { BuiltInParameter.RBS_DUCT_WIDTH_PARAM, "Width" }, { BuiltInParameter.RBS_DUCT_HEIGHT_PARAM, "Height" }, { BuiltInParameter.RBS_OFFSET_PARAM, "Offset" },
            { BuiltInParameter.RBS_CALCULATED_SIZE, "Size" }, { BuiltInParameter.RBS_DUCT_FLOW_PARAM, "Flow" }, { BuiltInParameter.RBS_PIPE_FLOW_PARAM, "Flow" },
            { BuiltInParameter.RBS_DUCT_STATIC_PRESSURE_PARAM, "Pressure Drop" }, { BuiltInParameter.RBS_PIPE_FLOW_DIRECTION_PARAM, "Flow Direction" },
            { BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, "System Classification" }, { BuiltInParameter.RBS_PIPE_SYSTEM_TYPE_PARAM, "System Classification" },
        };

        static readonly Dictionary<BuiltInParameterGroup, string> groups = new Dictionary<BuiltInParameterGroup, string>
        {
            { BuiltInParameterGroup.INVALID, "Other" }, { BuiltInParameterGroup.PG_GEOMETRY, "Dimensions" },
            { BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, "Mechanical - Flow" }, { BuiltInParameterGroup.PG_IFC, "IFC Parameters" },
        };

        static readonly Dictionary<ParameterType, string> types = new Dictionary<ParameterType, string>
        {
            { ParameterType.YesNo, "Yes/No" }, { ParameterType.URL, "URL" }, { ParameterType.HVACAirflow, "Air Flow" }, { ParameterType.PipingFlow, "Flow" },
        };

        // ALL_MODEL_MARK → "All Model Mark" without the tokens that only sort Revit's names.
        static string Words(string name, params string[] drop) =>
            string.Join(" ", name.Split('_').Where(w => w.Length > 0 && !drop.Contains(w)).Select(w => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(w.ToLowerInvariant())));

        static T Defined<T>(T value, T invalid)
        {
            if (!Enum.IsDefined(typeof(T), value) || value.Equals(invalid))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The value " + value + " is not a valid " + typeof(T).Name + ".");
            return value;
        }

        /// <summary>
        /// Parameters missing from the table are spelt out from their enum names, so
        /// WALL_BASE_OFFSET would give "Wall Base Offset" where Revit shows "Base Offset". Every
        /// label here is fixed English, while Revit's LabelUtils answers in the language of the
        /// running session.
        /// </summary>
        public static string GetLabelFor(BuiltInParameter parameterId) =>
            parameters.TryGetValue(Defined(parameterId, BuiltInParameter.INVALID), out var label) ? label : Words(parameterId.ToString(), "RBS", "ELEM", "PARAM", "ATTR");

        public static string GetLabelFor(BuiltInParameterGroup parameterGroup) =>
            groups.TryGetValue(parameterGroup, out var label) ? label : Words(Defined(parameterGroup, BuiltInParameterGroup.INVALID).ToString(), "PG");

        // Camel case spelt out: HVACDuctSize → "HVAC Duct Size".
        public static string GetLabelFor(ParameterType parameterType) =>
            types.TryGetValue(Defined(parameterType, ParameterType.Invalid), out var label) ? label
            : Regex.Replace(parameterType.ToString(), "(?<=[a-z])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");

        // DUT_SQUARE_METERS → "Square meters".
        public static string GetLabelFor(DisplayUnitType displayUnitType)
        {
            if (displayUnitType == DisplayUnitType.DUT_CUSTOM) throw new Autodesk.Revit.Exceptions.ArgumentException("DUT_CUSTOM has no label.");
            string words = Defined(displayUnitType, DisplayUnitType.DUT_UNDEFINED).ToString().Substring(4).Replace('_', ' ').ToLowerInvariant();
            return char.ToUpperInvariant(words[0]) + words.Substring(1);
        }
    }
}
