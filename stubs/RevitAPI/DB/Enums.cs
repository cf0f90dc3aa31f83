// Stand-in for the Revit API (Autodesk.Revit.DB enums, Revit 2017-2020): only the members the code names.
namespace Autodesk.Revit.DB
{
    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Views = -2000279,
        OST_Levels = -2000240,
        OST_GenericModel = -2000151,
        OST_CurtainWallPanels = -2000170, OST_CurtainWallMullions = -2000171,
        OST_MechanicalEquipment = -2001140,
        OST_ImportObjectStyles = -2000280,
        OST_CLines = -2000190,
        OST_Walls = -2000011,
        OST_Floors = -2000032,
        OST_CableTray = -2008130, OST_Ceilings = -2000038, OST_Columns = -2000100, OST_Conduit = -2008132,
        OST_ConnectorElem = -2000072, OST_Doors = -2000023, OST_DuctAccessory = -2008016, OST_DuctCurves = -2008000,
        OST_DuctInsulations = -2008123, OST_DuctLinings = -2008179, OST_DuctTerminal = -2008013,
        OST_FlexDuctCurves = -2008020, OST_Grids = -2000220, OST_MEPSpaces = -2003600, OST_Areas = -2003200, OST_Parts = -2002000,
        OST_PipeCurves = -2008044, OST_PipeInsulations = -2008122, OST_PipingSystem = -2008043, OST_Rebar = -2009000,
        OST_Roofs = -2000035, OST_Rooms = -2000160, OST_RvtLinks = -2001352, OST_SWallRectOpening = -2000999,
        OST_Sprinklers = -2008099, OST_StackedWalls = -2000124, OST_StructConnections = -2009030,
        OST_StructuralColumns = -2001330, OST_StructuralFoundation = -2001300, OST_StructuralFraming = -2001320,
        OST_StructuralTruss = -2001336, OST_Sweeps = -2000996, OST_Windows = -2000014,
        OST_PipeFitting = -2008049, OST_DuctFitting = -2008010, OST_CableTrayFitting = -2008126, OST_ConduitFitting = -2008128,
        OST_PlaceHolderPipes = -2008160,
        OST_Lines = -2000051, OST_TextNotes = -2000300, OST_IOSModelGroups = -2000095, OST_IOSDetailGroups = -2000096,
        OST_AreaSchemeLines = -2000079,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        ELEM_FAMILY_PARAM = -1002002,
        ELEM_TYPE_PARAM = -1002051,
        ALL_MODEL_TYPE_NAME = -1002001,
        SYMBOL_NAME_PARAM = -1002102,
        RBS_ELEM_DESCRIPTION_PARAM = -1140320,
        RBS_CONNECTOR_DIAMETER_PARAM = -1140301,
        RBS_CONNECTOR_WIDTH_PARAM = -1140302,
        RBS_CONNECTOR_HEIGHT_PARAM = -1140303,
        RBS_DUCT_FLOW_PARAM = -1140310,
        RBS_DUCT_STATIC_PRESSURE_PARAM = -1140311,
        RBS_DUCT_SYSTEM_TYPE_PARAM = -1140312,
        RBS_PIPE_FLOW_PARAM = -1140330,
        RBS_PIPE_SYSTEM_TYPE_PARAM = -1140331,
        RBS_PIPE_FLOW_DIRECTION_PARAM = -1140332,
        RBS_PIPE_CALCULATED_SIZE = -1140333,
        RBS_CONDUIT_COMPUTED_FLOW_DIRECTION_PARAM = -1140340,
        IMPORT_SYMBOL_NAME = -1002400,
        ELEM_ROTATION_PARAM = -1001401,
        Z_OFFSET_VALUE = -1001402,
        WALL_USER_HEIGHT_PARAM = -1001300,
        WALL_ATTR_WIDTH_PARAM = -1001000,
        FLOOR_ATTR_THICKNESS_PARAM = -1006020,
        FLOOR_ATTR_DEFAULT_THICKNESS_PARAM = -1006003,
        /// <summary>
        /// The numbers in the -1900000 block are not the ones Revit gives these parameters, so an
        /// ElementId built from one of them won't match a parameter id read from a real model.
        /// </summary>
        ALL_MODEL_MARK = -1900000, CASEWORK_HEIGHT = -1900001, CASEWORK_WIDTH = -1900002, DATUM_TEXT = -1900003,
        DIM_LINEAR_SYMBOL_VISIBLE = -1900004, DIM_SNAP_DISTANCE = -1900005, ELEM_FAMILY_AND_TYPE_PARAM = -1900006,
        ELEM_REFERENCE_LEVEL_HOST = -1900007, FAMILY_LEVEL_PARAM = -1900008, FLOOR_PARAM_IS_STRUCTURAL = -1900009,
        FRAME_SCHEDULING_BASE_LEVEL_NAME = -1900010, GEOM_VOLUME_PARAM = -1900011, HOST_VOLUME_COMPUTED = -1900012,
        ID_PARAM = -1900013, IFC_GUID = -1900014, INSTANCE_ELEVATION_PARAM = -1900015,
        INSTANCE_FREE_HOST_OFFSET_PARAM = -1900016, INSTANCE_REFERENCE_LEVEL_PARAM = -1900017,
        NUMBER_OF_FAMILY_TYPES = -1900018, PHASE_CREATED = -1900019, PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY = -1900020,
        PHY_MATERIAL_PARAM_UNIT_WEIGHTDENSITY = -1900021, RBS_CABLETRAY_HEIGHT_PARAM = -1900022,
        RBS_CABLETRAY_WIDTH_PARAM = -1900023, RBS_CALCULATED_SIZE = -1900024, RBS_CONDUIT_DIAMETER_PARAM = -1900025,
        RBS_CONDUIT_INNER_DIAM_PARAM = -1900026, RBS_CONDUIT_OUTER_DIAM_PARAM = -1900027,
        RBS_CONDUIT_OUTSIDEDIAMETER_PARAM = -1900028, RBS_CURVE_DIAMETER_PARAM = -1900029,
        RBS_CURVE_HEIGHT_PARAM = -1900030, RBS_CURVE_WIDTH_PARAM = -1900031, RBS_DUCT_HEIGHT_PARAM = -1900032,
        RBS_DUCT_WIDTH_PARAM = -1900033, RBS_OFFSET_PARAM = -1900034, RBS_PIPE_DIAMETER_PARAM = -1900035,
        RBS_PIPE_INNER_DIAM_PARAM = -1900036, RBS_PIPE_OUTER_DIAMETER = -1900037,
        RBS_S_FABRICATIONHANGER_DIAMETER = -1900038, RBS_S_FABRICATIONHANGER_HEIGHT = -1900039,
        ROOF_ATTR_THICKNESS_PARAM = -1900040, ROOM_NAME = -1900041, ROOM_NUMBER = -1900042, ROOM_PHASE = -1900043,
        ROOM_PHASE_ID = -1900044, SPACE_ASSOC_ROOM_NAME = -1900045, SPACE_ASSOC_ROOM_NUMBER = -1900046,
        SPACE_ZONE_NAME = -1900047, STRUCTURAL_DEPTH = -1900048, STRUCTURAL_ELEMENT_AUTODESK_SUBTYPE = -1900049,
        STRUCTURAL_FRAME_SCHEDULING_LEVEL_PARAM = -1900050, SYMBOL_ID_PARAM = -1900051, TEXT_ALIGN_HORZ = -1900052,
        VIEWER_MODEL_CLIP_BOX_ACTIVE = -1900053, VIEW_PHASE = -1900054, WALL_BASE_CONSTRAINT = -1900055,
        WALL_STRUCTURAL_SIGNIFICANT = -1900056, ZONE_NAME = -1900057,
        ROOM_DEPARTMENT = -1900058, RBS_SYSTEM_NAME_PARAM = -1900059,
        RBS_PIPING_SYSTEM_TYPE_PARAM = -1140350, FAMILY_CONTENT_PART_TYPE = -1002140,
        ROOM_FINISH_BASE = -1900060, ROOM_FINISH_CEILING = -1900061, ROOM_FINISH_FLOOR = -1900062, ROOM_FINISH_WALL = -1900063,
        VIEW_SCALE = -1900070, TEXT_SIZE = -1900071, TEXT_FONT = -1900072, LEADER_OFFSET_SHEET = -1900073,
        INSTANCE_STRUCT_USAGE_PARAM = -1900080, FAMILY_STRUCT_MATERIAL_TYPE = -1900081,
        RBS_REFERENCE_INSULATION_THICKNESS = -1900090, FAMILY_WIDTH_PARAM = -1900091, FAMILY_HEIGHT_PARAM = -1900092,
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
        PG_CONSTRAINTS = -5000000,
        PG_GEOMETRY = -5000001,
        PG_IDENTITY_DATA = -5000002,
        PG_MECHANICAL = -5000003,
        PG_MECHANICAL_AIRFLOW = -5000004,
        PG_ELECTRICAL = -5000005,
        PG_IFC = -5000006,
        PG_DATA = -5000007,
        PG_TEXT = -5000008,
        PG_GENERAL = -5000009,
        PG_PLUMBING = -5000010,
    }

    public enum ParameterType
    {
        Invalid = 0, Text, Integer, Number, Length, Area, Volume, Angle, URL, Material, YesNo, Currency,
        Mass, HVACAirflow, HVACPressure, HVACPower, ElectricalCurrent, ElectricalPower, PipeSize, PipingFlow,
        PipingPressure, HVACDuctSize, FamilyType,
        /// <summary>
        /// From Acceleration on, the members run in alphabetical order, so their integer values are
        /// not Revit's; convert by name, never by number.
        /// </summary>
        Acceleration, AreaForce, AreaForcePerLength, BarDiameter, BuildInParameter, ColorTemperature, CrackWidth,
        DataBaseDependent, DisplacementDeflection, ElectricalApparentPower, ElectricalCableTraySize,
        ElectricalConduitSize, ElectricalDemandFactor, ElectricalEfficacy, ElectricalFrequency, ElectricalIlluminance,
        ElectricalLuminance, ElectricalLuminousFlux, ElectricalLuminousIntensity, ElectricalPotential,
        ElectricalPowerDensity, ElectricalResistivity, ElectricalTemperature, ElectricalWattage, Energy, FixtureUnit,
        Force, ForceLengthPerAngle, ForcePerLength, HVACAirflowDensity, HVACAirflowDividedByCoolingLoad,
        HVACAirflowDividedByVolume, HVACAreaDividedByCoolingLoad, HVACAreaDividedByHeatingLoad,
        HVACCoefficientOfHeatTransfer, HVACCoolingLoad, HVACCoolingLoadDividedByArea, HVACCoolingLoadDividedByVolume,
        HVACCrossSection, HVACDensity, HVACDuctInsulationThickness, HVACDuctLiningThickness, HVACEnergy, HVACFactor,
        HVACFriction, HVACHeatGain, HVACHeatingLoad, HVACHeatingLoadDividedByArea, HVACHeatingLoadDividedByVolume,
        HVACPermeability, HVACPowerDensity, HVACRoughness, HVACSlope, HVACSpecificHeat,
        HVACSpecificHeatOfVaporization, HVACTemperature, HVACThermalConductivity, HVACThermalMass,
        HVACThermalResistance, HVACVelocity, HVACViscosity, INCH, Image, LinearForce, LinearForceLengthPerAngle,
        LinearForcePerLength, LinearMoment, LoadClassification, MassDensity, MassPerUnitArea, MassPerUnitLength,
        Moment, MomentOfInertia, NumberOfPoles, Parameter, Period, PipeInsulationThickness, PipingDensity,
        PipingFriction, PipingRoughness, PipingSlope, PipingTemperature, PipingVelocity, PipingViscosity,
        PipingVolume, Predefined, Pulsation, ReinforcementArea, ReinforcementAreaPerUnitLength, ReinforcementCover,
        ReinforcementLength, ReinforcementSpacing, ReinforcementVolume, Rotation, SectionArea, SectionDimension,
        SectionModulus, SectionProperty, Shared, Slope, Stress, StructuralFrequency, StructuralVelocity, SurfaceArea,
        ThermalExpansion, ToString, UnitWeight, WarpingConstant, Weight, WeightPerUnitLength, WireSize,
    }

    public enum ImportUnit { Default, Foot, Inch, Meter, Centimeter, Millimeter, Decimeter }
    public enum ImportColorMode { Inverted, Preserved, BlackAndWhite }
    public enum ConnectorProfileType { Invalid = -1, Round = 0, Rectangular = 1, Oval = 2 }
    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }
    public enum FamilyPlacementType { Invalid, OneLevelBased, TwoLevelsBased, WorkPlaneBased, ViewBased, CurveBased }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctSystemType { UndefinedSystemType = 0, SupplyAir = 1, ReturnAir = 2, ExhaustAir = 3, OtherAir = 4 }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType
    {
        UndefinedSystemType = 0, SupplyHydronic = 7, ReturnHydronic = 8, DomesticHotWater = 9, DomesticColdWater = 10, Sanitary = 11,
        OtherPipe = 12, Vent = 14, FireProtectWet = 19, FireProtectDry = 20, FireProtectPreaction = 21, FireProtectOther = 22, Fitting = 100,
        Global = 101
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic, Manual, ReadOnly }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class TransactionAttribute : System.Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.DB
{
    public enum FlowDirectionType { Bidirectional = 0, In = 1, Out = 2 }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural = 0, Beam = 1, Brace = 2, Column = 3, Footing = 4, UnknownFraming = 5 }
}
