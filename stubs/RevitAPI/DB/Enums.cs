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
        OST_MechanicalEquipment = -2001140,
        OST_ImportObjectStyles = -2000280,
        OST_CLines = -2000190,
        OST_DuctConnector = -2001160,
        OST_PipeConnections = -2001161,
        OST_Walls = -2000011,
        OST_Floors = -2000032,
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
        WALL_USER_HEIGHT_PARAM = -1001300,
        WALL_ATTR_WIDTH_PARAM = -1001000,
        FLOOR_ATTR_THICKNESS_PARAM = -1006020,
        FLOOR_ATTR_DEFAULT_THICKNESS_PARAM = -1006003,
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
    public enum PipeSystemType { UndefinedSystemType = 0, SupplyHydronic = 7, ReturnHydronic = 8, OtherPipe = 12 }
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
